/*
 * Loads the dungeon failure popup once. On every Init call it waits until no other popup is open
 * before showing the popup. It then announces the popup with an OpenWindow event that carries Hide
 * as the close callback. Hide reverses this with a CloseWindow event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIDungeonFailed : MonoBehaviour
{
    public static UIDungeonFailed mInstance;
    
    public Popup popup;
    public Text detail;
    
    static GameAssetRequest request;
    
    public static IEnumerator Init()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonFailed");
            yield return request;

            mInstance = Instantiate(request.asset as GameObject).GetComponent<UIDungeonFailed>();
        }
        // Runs even when the instance already exists, so each Init call shows the popup again.
        yield return mInstance.Show();
    }
    void Awake()
    {
        // The boss name is inserted into the localized failure text once, when the prefab is
        // instantiated.
        detail.text = string.Format(Language.GetText("UI.Dungeon.Failed"), Language.GetText("UI.Dungeon.BossName"));
    }
    IEnumerator Show()
    {
        while (Global.isPopup)
        {
            yield return null;
        }
        yield return popup.Show();
        BackInfo backInfo = new BackInfo(UIDungeonFailed.mInstance.name);
        backInfo.close = UIDungeonFailed.mInstance.Hide;
        EventCenter.Invoke(EventNames.OpenWindow, backInfo);
    }
    public void Hide()
    {
        StartCoroutine(popup.Hide());
        var back =new BackInfo(UIDungeonFailed.mInstance.name);
        back.isCleanList = false;
        EventCenter.Invoke(EventNames.CloseWindow,back);
    }
    void OnDestroy()
    {
        mInstance = null;
        request.Unload();
    }
}
