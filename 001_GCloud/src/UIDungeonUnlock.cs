/*
 * Shows a dungeon-unlock popup, loading its prefab on the first Init and reusing the static
 * instance afterwards. Show announces the window, fills the text with the dungeon's open island
 * ID, waits for the popup, clears the dungeon notice, then announces the window again. Hide sends
 * CloseWindow twice, once with list cleaning and once without.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIDungeonUnlock : MonoBehaviour {
	private static UIDungeonUnlock mInstance;

    public Popup popup;
    public Text text;

    public static IEnumerator Init(){
		if(mInstance == null){
			request = GameAssets.LoadAsync<GameObject>("Unlock/UI_DungeonUnlock"); yield return request;
			mInstance = ((GameObject)Instantiate(request.asset)).GetComponent<UIDungeonUnlock>();
        }
        yield return mInstance.Show();
	}

    IEnumerator Show()
    {
        BackInfo info = new BackInfo(mInstance.name);
        info.close = Hide;
        EventCenter.Invoke("WindowChange", info);
        text.text = string.Format(Language.GetText("UI.Dungeon.Unlock.detail"), ActivityModule.instance.GetActivityData("dungeon").openIslandID);
        yield return popup.Show();
        EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "dungeon", "notice", false));
        info = new BackInfo(mInstance.name);
        info.close = mInstance.Hide;
        EventCenter.Invoke("WindowChange", info);
    }

	static GameAssetRequest request;
	public void Hide()
    {
		var info = new BackInfo(mInstance.name);
		info.isCleanList = true;
		EventCenter.Invoke("CloseWindow", info);
		StartCoroutine(popup.Hide());
		info = new BackInfo(mInstance.name);
		info.isCleanList = false;
		EventCenter.Invoke("CloseWindow", info);
    }

    void OnDestroy()
    {
		// Releases the shared static load request when the instance is destroyed.
		request.Unload();
    }
}
