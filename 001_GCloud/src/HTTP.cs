/*
 * Sends form posts. Each Submit overload wraps the URL and form in an HTTPOperation, which starts
 * sending as soon as it is built. The callback overloads run that operation as a coroutine and
 * pass its JSON to the caller. Two static hooks let other code rewrite each request before sending
 * and fill in the response afterwards.
 */
using LitJson;
using UnityEngine;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using ICSharpCode.SharpZipLib.GZip;


public class HTTP
{
    public static HTTPBeforeCallback beforeCallback;
    public static HTTPBeforRequest beforeReqeust;
    // Error of the last finished request, empty after one succeeds.
    public static string errMsg = string.Empty;

	/// <summary>
	/// Yielding the operation makes the coroutine runner poll its MoveNext each frame. The callback
	/// gets whatever JSON the beforeCallback hook stored, which may be null.
	/// </summary>
	static IEnumerator StartSubmit( string url, WWWForm wwwForm, HTTPCallback callback )
	{
        HTTPOperation operation = Submit( url, wwwForm );
		yield return operation;
		if( callback != null ) {
			callback( operation.GetJsonData() );
		}
	}
	
	static public HTTPOperation Submit( string url )
	{
		return Submit( url, null, Config.DefaultTimeout );
	}
	
	static public HTTPOperation Submit( string url, WWWForm wwwForm )
	{
		return Submit( url, wwwForm, Config.DefaultTimeout );
	}
	
	static private HTTPOperation Submit( string url, WWWForm wwwForm, float timeout )
	{
        if (beforeReqeust != null)
        {
            beforeReqeust(ref url, ref wwwForm);
        }
        wwwForm = ( wwwForm == null ? new WWWForm() : wwwForm );
		HTTPOperation httpOperation = new HTTPOperation( url, wwwForm, timeout );
		return httpOperation;
	    
	}
	
	static public void Submit( string url, WWWForm wwwForm, HTTPCallback callback )
	{
		CoroutineProxy.Start( StartSubmit( url, wwwForm, callback ) );
	}
	
	static public void SubmitWithoutStop( string url, WWWForm wwwForm, HTTPCallback callback )
	{
		CoroutineProxy.StartWithoutStop( StartSubmit( url, wwwForm, callback ) );
	}
}
