/*
 * Shows a one-off notice panel about what another player did to this user, but only while the game
 * is in the Playing status. Show loads the panel prefab asynchronously and builds it: a row of
 * icons, a localized message from the nick and friend data, and a type-specific text template with
 * a delayed sound. It then hands off to ShowPanel, which fills the content, blocks guide click and
 * swipe input, opens the popup and points the guide at the confirm button. Show clears the static
 * wheel flag and Hide sets it back, and a Logout event destroys the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIInform : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances: Show sets it false once a panel is displayed, and only Hide sets it
    /// true again.
    /// </summary>
    public static bool wheelButonEnabled = true;

    /// <summary>
    /// Holds the load handle from the most recent Show call, which overwrites it each time;
    /// OnDestroy unloads whatever handle it holds at that moment.
    /// </summary>
    public static GameAssetRequest request;

    public RectTransform container;
    public ConfirmContent content;
    public GameObject petIcon;
    public Button confirmButton;
    
    /// <summary>
    /// Assigned only in Show, right after the prefab is instantiated; ShowPanel and Hide both rely
    /// on it.
    /// </summary>
    private Popup popup;

    /// <summary>
    /// The listener lives only while the object is enabled, so a logout while the panel is open
    /// destroys it.
    /// </summary>
    private void OnEnable()
    {
        EventCenter.AddListener("Logout", OnLogout);
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener("Logout", OnLogout);
    }

    private void OnDestroy()
    {
        request.Unload();
    }

    void OnLogout(object args)
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// When the status is not Playing, nothing happens at all: no load, no panel, and the static
    /// flag is left as it is. Yielding the request waits for the async load before the prefab is
    /// instantiated.
    /// </summary>
    public static IEnumerator Show(UIInformData data)
    {
        if (Global.gameStatus == GameStatus.Playing)
        {
            UIInform.request = GameAssets.LoadAsync<GameObject>("Common/UI/UI_Inform") as GameAssetRequest;

            yield return UIInform.request;

            var uiInform = GameObject.Instantiate(UIInform.request.asset as GameObject).GetComponent<UIInform>();
            uiInform.popup = uiInform.GetComponent<Popup>();
            uiInform.popup.isPopup = false;

            // Icons are added as children in a fixed order: first the listed ids, then id 0 if
            // wanted, then id 101 for MiniShield further below.
            for (int i = 0, max = data.iconIDList.Count; i < max; ++i)
            {
                uiInform.setSprite(data.iconIDList[i]);
            }

            if(data.isWanted)
            {
                uiInform.setSprite(0);
            }
            
            string text = string.Empty;
            // A non-empty parent friend name selects the second-degree template; both names are
            // cut with ShortenNick(6) before formatting.
            if (!string.IsNullOrEmpty(data.parentFriendName))
            {
                text = string.Format(Language.GetText("LBSRV.tip.secondDegreeFriend"), data.parentFriendName.ShortenNick(6), data.nick.ShortenNick(6));
            }
            else
            {
                text = string.Format(Language.GetText(data.isFriend ? "LBSRV.tip.friend" : "LBSRV.tip.nick"), data.nick.ShortenNick(6));
            }

            // Each case wraps the name line in its own type template. Types not listed keep the
            // name line alone, and AutoRecoverIsland replaces the text completely, so the name is
            // dropped.
            switch (data.type)
            {
                case HandleType.Attack:
                    text = Utils.Format(Language.GetText("LBSRV.tip.attack"), text);

                    // Sounds run through CoroutineProxy rather than this instance, so the
                    // StopAllCoroutines call in ShowPanel cannot cancel them.
                    CoroutineProxy.Start(ShowAudioPlay("OnlineAttacked.mp3"));
                    break;
                case HandleType.Destroy:
                    text = Utils.Format(Language.GetText("LBSRV.tip.destroy"), text);

                    CoroutineProxy.Start(ShowAudioPlay("OnlineDestoryed.mp3"));
                    break;
                case HandleType.Shield:
                    text = Utils.Format(Language.GetText("LBSRV.tip.shield"), text);

                    CoroutineProxy.Start(ShowAudioPlay("NewGuide_21.mp3"));
                    break;
                case HandleType.Steal:
                    // The money value goes through Utils.FormatNum and is then wrapped as "[$...]"
                    // before it fills the second slot of the steal template.
                    var goldText = string.Format("[${0}]", Utils.FormatNum(data.money));
                    text = Utils.Format(Language.GetText("LBSRV.tip.steal"), text, goldText);

                    // Collapses blank lines in the formatted steal message into single line
                    // breaks.
                    text = text.Replace("\n\n", "\n");

                    CoroutineProxy.Start(ShowAudioPlay("OnlineStealed.mp3"));
                    break;
                case HandleType.MiniShield:
                    text = Utils.Format(Language.GetText("LBSRV.tip.miniShield"), text);

                    CoroutineProxy.Start(ShowAudioPlay("NewGuide_21.mp3"));
                    uiInform.setSprite(101);
                    break;
                case HandleType.BeWanted:
                    text = Utils.Format(Language.GetText("LBSRV.tip.beWanted"), text);
                    break;
                case HandleType.Police:
                    text = Utils.Format(Language.GetText("LBSRV.tip.police"), text, Utils.FormatMoneyString(data.money.ToString()));
                    break;
                case HandleType.Mercy:
                    text = Utils.Format(Language.GetText("LBSRV.tip.mercy"), text, Utils.FormatMoneyString(data.money.ToString()));
                    break;
                case HandleType.Manta:
                    // The key carries shieldNum as a suffix, so shieldNum 2 looks up
                    // "LBSRV.tip.manta2".
                    text = Utils.Format(Language.GetText(string.Format("LBSRV.tip.manta{0}", data.shieldNum)), text);
                    break;
                case HandleType.AutoRecoverIsland:
                    text = Language.GetText("LBSRV.tip.autoRecover");
                    break;
            }

            uiInform.ShowPanel(data.type, text);
            UIInform.wheelButonEnabled = false;
        }
    }

    /// <summary>
    /// Static so it can run through CoroutineProxy before any instance exists; it waits 0.3 seconds
    /// and then plays the named clip.
    /// </summary>
    static IEnumerator ShowAudioPlay(string audioName)
    {
        yield return new WaitForSeconds(0.3f);

        GuideAudioPlayer.Instance.PlayAudio(audioName);
    }

    /// <summary>
    /// Each call adds another child image under petIcon, placed at the local origin with unit scale
    /// and native size. The id is cast to ConfirmMsgType to pick the sprite, and no call removes
    /// earlier icons.
    /// </summary>
    private void setSprite(int petId)
    {
        GameObject go = new GameObject();

        go.transform.SetParent(this.petIcon.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        Image icon = go.AddComponent<Image>();
        icon.sprite = Global.assets.petAndPropIcon.GetSprite((ConfirmMsgType)petId);
        icon.SetNativeSize();
    }
        
    void ShowPanel(HandleType type, string text)
    {
        // Only Steal adds behaviour here: it stops this instance's coroutines before starting the
        // octopus effect, so two effects never overlap on one panel.
        switch (type)
        {
            case HandleType.Shield:
                
                break;
            case HandleType.Attack:
            case HandleType.Destroy:
                
                break;
            case HandleType.Steal:
                StopAllCoroutines();
                StartCoroutine(PlayOctopus());
                break;
            default:
                break;
        }
        
        this.content.SetContent(text);
        // Guide click and swipe input stays off until Hide turns it back on.
        GuideMgr.Instance.clickAndSwipeEnabled = false;
        CoroutineProxy.Start(popup.Show());
        GuideMgr.Instance.SetTarget("UIInformConfirmButton", this.confirmButton.transform, Vector2.one * 1.5f);
    }

    /// <summary>
    /// Loads the steal effect and parents its root to the camera, keeping local coordinates. It
    /// activates the first child and plays its "Steal" clip, and it moves the root 0.25 to the
    /// right over about 1.08 seconds after a 0.83-second delay. After 1.945 seconds it destroys
    /// that child and unloads the asset.
    /// </summary>
    public IEnumerator PlayOctopus()
    {
        var assetRequest = GameAssets.LoadAsync<GameObject>("Common/Wheel/UserBeStole");

        yield return assetRequest;

        var eightStartObj = ((GameObject)(Instantiate(assetRequest.asset as GameObject))).transform.GetChild(0).gameObject;
        eightStartObj.transform.parent.SetParent(Global.camera.transform, false);
        eightStartObj.SetActive(true);

        eightStartObj.transform.parent.DOLocalMove(Vector3.right * 0.25f, 1.0833333f).SetDelay(0.8333333f);
        var eightStartAnima = eightStartObj.GetComponent<Animation>();
        eightStartAnima.Play("Steal");

        yield return new WaitForSeconds(1.945f);
        Destroy(eightStartObj);
        assetRequest.Unload();
    }

    /// <summary>
    /// Undoes the input block and the wheel flag set during showing, and closes the popup; the
    /// object itself is not destroyed here.
    /// </summary>
    public void Hide()
    {
        GuideMgr.Instance.clickAndSwipeEnabled = true;
        CoroutineProxy.Start(popup.Hide());
        wheelButonEnabled = true;
    }

}
