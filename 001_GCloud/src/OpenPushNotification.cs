/*
 * Loads a popup prefab on the first Show, keeps a single static instance of it, and shows or hides
 * its Popup while reporting window changes through EventCenter. Show runs ShowAsync through
 * CoroutineProxy. The first call sets Global.locked while the asset loads and is instantiated, and
 * later calls reuse mInstance. ShowInternal registers Hide as the close action, and Hide, OnClose
 * and Go all send CloseWindow and play the hide animation.
 */
using System.Collections;
using UnityEngine;
/// <summary>
/// Open Push Notification class
/// </summary>
public class OpenPushNotification : MonoBehaviour {
	private static OpenPushNotification mInstance=null;
	private Popup popup;
	private static GameAssetRequest request;
	void Awake(){
		popup=GetComponent<Popup>();
	}
	void OnDestroy(){
		// The request is static and comes from the first load, so destroying the instance unloads
		// that loaded asset.
		request.Unload();
	}
	public static void Show(){
		CoroutineProxy.Start(ShowAsync());
	}
	private static IEnumerator ShowAsync(){
		if(mInstance==null){
			Global.locked=true;
			request=GameAssets.LoadAsync<GameObject>("Guide/OpenPushNotification");
			yield return request;
			GameObject go=(GameObject)Object.Instantiate(request.asset as GameObject);
			mInstance=go.GetComponent<OpenPushNotification>();
			Global.locked=false;
		}
		mInstance.ShowInternal();
	}
	private void ShowInternal(){
		CoroutineProxy.Start(popup.Show());
		BackInfo backInfo=new BackInfo(name);
		// Hide is the action run when this window is closed through the window change event.
		backInfo.close=Hide;
		EventCenter.Invoke("WindowChange",backInfo);
	}
	public void OnClose(){
		Hide();
	}
	public void Hide(){
		BackInfo backInfo=new BackInfo(name);
		backInfo.isCleanList = true;
		EventCenter.Invoke("CloseWindow",backInfo);
		CoroutineProxy.Start(popup.Hide());
	}
	/// <summary>
	/// On click the "GO"-button.
	/// </summary>
	public void Go(){
		Hide();
	}
}
