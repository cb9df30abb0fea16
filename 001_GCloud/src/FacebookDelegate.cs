/*
 * Static Facebook entry points whose bodies are empty, so each call returns at once without
 * running any passed callback, and AccessToken returns an empty string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class FacebookDelegate : MonoBehaviour {
	/// <summary>
	/// Shared static user data, created once when the class is first used.
	/// </summary>
	public static FacebookUserData userData = new FacebookUserData();

	public FacebookDelegate(){}

	public static void Login(UnityEngine.Events.UnityAction success, UnityEngine.Events.UnityAction<bool, string> fail){}
	public static void Logout(){}
	public static void AppRequest(FBRequestType type, IEnumerable<string> to, AppRequestCallback callback){}
	public static void Share(string type, UnityEngine.Events.UnityAction callback, Hashtable hash=null){}
	public static void AddFields(WWWForm form){}
	public void OnLogout(){}
	public static string AccessToken{get{return string.Empty;}}
}
