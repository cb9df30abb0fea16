/*
 * Data object for the outcome of a share request: a Flag plus success state, request ID, result
 * text and recipient list. Each property reads and writes its private backing field (hom, hon,
 * hoo, hop) unless its own getter or setter XLua delegate is set, in which case that delegate
 * handles the access instead. The getter and setter delegates are separate, so replacing only one
 * leaves the other on the backing field.
 */
using UnityEngine;
using System.Collections;
using XLua;
using LitJson;
using System.Runtime.InteropServices.ComTypes;
using System.Collections.Generic;

public class FriendShareResult{
	#region CSHotFix RunTime
	private static XLua.__Gen_Hotfix_Delegate6 _c__Hitfix0_ctor;
	public FriendShareResult(){
		if(_c__Hitfix0_ctor != null) {
			_c__Hitfix0_ctor.Invoke(this);
		}
	}
	#endregion

	/// <summary>
	/// Flag is a plain public field with no delegate check.
	/// </summary>
	public ShareResultFlag Flag;

	private static XLua.__Gen_Hotfix_Delegate1 __Hitfix0_get_IsSucc;
	private static XLua.__Gen_Hotfix_Delegate34 __Hitfix0_set_IsSucc;
	private bool hom;

	/// <summary>
	/// Reads false until something assigns it, since hom starts at its default.
	/// </summary>
	public bool IsSucc
	{
		get {
			if (__Hitfix0_get_IsSucc != null) {
				return (bool) __Hitfix0_get_IsSucc.Invoke(this);
			}else {
				return hom;
			}}
		set {
			if (__Hitfix0_set_IsSucc != null) {
				__Hitfix0_set_IsSucc.Invoke(this, value);
			}else {
				hom = value;
			}}
	}

	private static XLua.__Gen_Hotfix_Delegate7 __Hitfix0_get_RequestID;
	private static XLua.__Gen_Hotfix_Delegate12 __Hitfix0_set_RequestID;
	private string hon;

	public string RequestID
	{
		get {
			if (__Hitfix0_get_RequestID != null) {
				return (string) __Hitfix0_get_RequestID.Invoke(this);
			}else {
				return hon;
			}}
		set {
			if (__Hitfix0_set_RequestID != null) {
				__Hitfix0_set_RequestID.Invoke(this, value);
			}else {
				hon = value;
			}}
	}

	private static XLua.__Gen_Hotfix_Delegate7 __Hitfix0_get_Result;
	private static XLua.__Gen_Hotfix_Delegate12 __Hitfix0_set_Result;
	private string hoo;

	public string Result
	{
		get {
			if (__Hitfix0_get_Result != null) {
				return (string) __Hitfix0_get_Result.Invoke(this);
			}else {
				return hoo;
			}}
		set {
			if (__Hitfix0_set_Result != null) {
				__Hitfix0_set_Result.Invoke(this, value);
			}else {
				hoo = value;
			}}
	}

	private static XLua.__Gen_Hotfix_Delegate568 __Hitfix0_get_To;
	private static XLua.__Gen_Hotfix_Delegate12 __Hitfix0_set_To;
	private IEnumerable<string> hop;

	/// <summary>
	/// The setter stores the assigned sequence reference itself, and the property reads null until
	/// one is assigned.
	/// </summary>
	public IEnumerable<string> To
	{
		get {
			if (__Hitfix0_get_To != null) {
				return (IEnumerable<string>) __Hitfix0_get_To.Invoke(this);
			}else {
				return hop;
			}}
		set {
			if (__Hitfix0_set_To != null) {
				__Hitfix0_set_To.Invoke(this, value);
			}else {
				hop = value;
			}}
	}

	
	
}
