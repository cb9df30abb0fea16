/*
 * Loads the pet-unlock popup prefab once and keeps a static instance of it. The Init coroutine
 * instantiates it on first use. Show and Hide play the Popup animation and send WindowChange and
 * CloseWindow, with Hide registered as the close action.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIPetUnlock : MonoBehaviour 
{
	private static GameAssetRequest request;

	[SerializeField]
	private Popup popUp;
	[SerializeField]
	private Text desc;

	private static UIPetUnlock mInstance;

	public static IEnumerator Init()
	{
		if(mInstance == null)
		{
			request = GameAssets.LoadAsync<GameObject>("Unlock/UI_PetUnlock");
			yield return request;
			mInstance = (Object.Instantiate(request.asset as GameObject)as GameObject).GetComponent<UIPetUnlock>();
		}
		mInstance.Show();
	}

	public void Show()
	{
		CoroutineProxy.Start(popUp.Show());
		BackInfo info = new BackInfo(gameObject.name);
		info.close = Hide;
		EventCenter.Invoke("WindowChange", info);
		// Pet.isOwnPet picks the text, and petUnlockIslandId fills its placeholder.
		desc.text = string.Format(Pet.isOwnPet ?  Language.GetText("UI.Pet.Unlock.desc") : Language.GetText("UI.Pet.Unlock.desc2"), Global.userData.petUnlockIslandId);
	}

	public void Hide()
	{
		CoroutineProxy.Start(popUp.Hide());
		BackInfo info = new BackInfo(gameObject.name);
		info.isCleanList = true;
		EventCenter.Invoke("CloseWindow", info);
	}

	void OnDestroy(){
		request.Unload();
	}
}
