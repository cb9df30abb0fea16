/*
 * Static purchase and feedback calls with empty bodies, plus a public flag.
 */
using UnityEngine;
public class IxneLixDelegate : MonoBehaviour {
	public static bool queryedPayment = false;
	public static void Buy(string pid, string uid){}
	public static void ShowFeedback(){}
}
