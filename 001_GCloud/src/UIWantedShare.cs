/*
 * Shows a popup announcing a share for a named target, with text built from a localized template
 * and the shortened nick. Show lazily loads and instantiates the prefab once, caches the component
 * statically, sets the text on every call, then shows the popup and registers OnCloseClick with
 * "WindowChange". Pressing share either sends a message through FriendSendEnergyMgr and closes, or
 * calls FriendsController.ShareFriend, whose callback closes. Every path out ends in OnCloseClick,
 * which raises "UnionShowGetFoodReward", hides the popup and sends "CloseWindow" with isCleanList
 * set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIWantedShare : MonoBehaviour
{
    private static UIWantedShare mInstance;
    private static GameAssetRequest request;
    public Popup popup;
    public Text text;

    public static IEnumerator Show(string wantedName)
    {
        if (mInstance == null)
        {
            yield return 0;
            request = GameAssets.LoadAsync<GameObject>("Wanted/UI_Wanted_Share");
            yield return request;
            GameObject prefab = request.asset as GameObject;
            GameObject gameObject = GameObject.Instantiate(prefab);
            mInstance = gameObject.GetComponent<UIWantedShare>();
        }
        yield return 0;
        // Set on every call, not just on first load, so a reused instance shows the newly passed
        // name.
        mInstance.text.text = string.Format(Language.GetText("UI.Wanted.ShareNotice"), Utils.ShortenNick(wantedName));
        yield return mInstance.ShowInternal();
    }

    private IEnumerator ShowInternal()
    {
        yield return popup.Show();
        BackInfo backInfo = new BackInfo(name);
        backInfo.close = OnCloseClick;
        EventCenter.Invoke("WindowChange", backInfo);
    }

    public void OnCloseClick()
    {
        EventCenter.Invoke("UnionShowGetFoodReward", null);
        // Runs the hide through CoroutineProxy rather than this component's StartCoroutine.
        CoroutineProxy.Start(popup.Hide());
        BackInfo backInfo = new BackInfo(name);
        backInfo.isCleanList = true;
        EventCenter.Invoke("CloseWindow", backInfo);
    }

    void OnShareTencentCallBack(bool isSucc)
    {
        // Success only adds a tip; the popup closes on either outcome.
        if (isSucc)
        {
            TopTip.Show(Language.GetText("UI.quietMessage.tips"),2);
        }        
        OnCloseClick();
    }

    public void OnShareClick()
    {

        // In the editor the share is reported as successful without calling any share service.
        if((Application.platform == RuntimePlatform.OSXEditor) || (Application.platform == RuntimePlatform.WindowsEditor))
        {
            OnShareTencentCallBack(true);
        }
        

        // On this platform the message is sent directly and success is reported immediately
        // without waiting for a result.
        if (Global.platform == Platform.Tencent)
        {
            FriendSendEnergyMgr.Instance.WantedSendQuietMessage();
            OnShareTencentCallBack(true);
        }
        else
        {
            FriendsController.GetInstance().ShareFriend(TencentShareType.WantedOrder, FBShareCallBack);
        }
    }

    private void FBShareCallBack(FriendShareResult result)
    {
        // The share result is ignored; the popup closes whatever it contains.
        OnCloseClick();
    }

    void OnDestroy()
    {
        request.Unload();
    }
}
