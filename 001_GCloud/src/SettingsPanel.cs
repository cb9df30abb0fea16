/*
 * Builds and drives a single settings popup: a static coroutine loads the panel prefab once,
 * instantiates it and keeps the component in a static field, after which the static Show and Hide
 * forward to instance methods that toggle the Popup and post window events. Awake copies the
 * stored music and sound levels into the sliders, wires the button listeners, and hides buttons
 * according to platform, gift-code and store-review flags. Child panels opened from here call the
 * static OnChildShow and OnChildHide hooks so this panel can dim behind a mask or hide its
 * container. The feedback-notice flag lives in a static field so it can be set before any panel
 * exists.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour
{
    /// <summary>
    /// The single live panel; it stays null until Initialize finishes, so every static entry point
    /// checks it first.
    /// </summary>
    private static SettingsPanel mInstance;
    /// <summary>
    /// Static so the prefab request made in Initialize is still reachable when OnDestroy calls
    /// Unload on it.
    /// </summary>
    private static GameAssetRequest request;

    /// <summary>
    /// 当前窗口的弹出控制组件
    /// </summary>
    public Popup popup;
    
    /// <summary>
    /// 窗口主体，用于隐藏
    /// </summary>
    public GameObject container;

    public Button closeButton;
    public Button disconnetButton;
    public Slider musicSlider;
    public Slider soundSlider;
    public GameObject chatSwitcher;
    public Button thumbUpButton;
    public Button helpButton;
    public Button notificationButton;
    public Button feedbackButton;
    public Button bonusExchangeButton;
    public Button aboutButton;
    public RectTransform buttons;
    public GameObject feedbackNotice;

    public FadeImage mask;

    // 腾讯专用按钮
    public Button TencentPrivateButton;  // 隐私政策按钮
    public Button TencentLicenseButton;  // 许可协议按钮
    public Button TencentServiceButton;  // 服务协议按钮

    private Vector2 anchorNick;

    private Vector2 anchorUID;

    #region 静态参数 

    private static bool mFeedbackNoticeVisible;

    /// <summary>
    /// Assigning the value it already has returns early and raises no event; a real change updates
    /// the badge at once if the panel exists (Awake applies it otherwise) and broadcasts
    /// UpdateNoticeNum.
    /// </summary>
    public static bool feedbackNoticeVisible
    {
        get { return mFeedbackNoticeVisible; }
        set
        {
            if (mFeedbackNoticeVisible == value)
            {
                return;
            }
            mFeedbackNoticeVisible = value;

            // 存在实例就当即更新
            if (mInstance != null)
            {
                mInstance.feedbackNotice.SetActive(feedbackNoticeVisible);
            }
            EventCenter.Invoke("UpdateNoticeNum", null);
        }
    }
    #endregion

    #region Unity lifecircle

    /// <summary>
    /// Runs once, when Initialize instantiates the prefab, so the popup is marked independent
    /// before anything shows it; the mask starts inactive until a child panel asks for it through
    /// OnChildShow.
    /// </summary>
    private void Awake()
    {
        popup.independent = true;
        feedbackNotice.SetActive(feedbackNoticeVisible);
        mask.gameObject.SetActive(false);

        // 进行一次数据的设置
        SetMusicAndSound();
        AddBtnListener();
        SetBtnActive();
    }

    /// <summary>
    /// Makes the sliders start at the saved positions rather than at whatever the prefab holds.
    /// </summary>
    private void SetMusicAndSound()
    {
        musicSlider.value = Settings.music;
        soundSlider.value = Settings.sound;
    }

    /// <summary>
    /// Called only from Awake, so each handler is registered exactly once per instance.
    /// </summary>
    private void AddBtnListener()
    {
        closeButton.onClick.AddListener(Hide);
        disconnetButton.onClick.AddListener(OnDisconnet);
        thumbUpButton.onClick.AddListener(OnThumbUp);
        helpButton.onClick.AddListener(OnHelp);
        notificationButton.onClick.AddListener(OnNotification);
        bonusExchangeButton.onClick.AddListener(OnBonusExchange);
        aboutButton.onClick.AddListener(OnAbout);
        feedbackButton.onClick.AddListener(OnFeedback);

        // Each of these three buttons opens a fixed web page through the current login platform's
        // OpenUrl rather than through Unity directly.
        TencentPrivateButton.onClick.AddListener(() => { LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl("http://www.tencent.com/en-us/zc/privacypolicy.shtml"); });
        TencentLicenseButton.onClick.AddListener(() => { LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl("http://game.qq.com/contract.shtml"); });
        TencentServiceButton.onClick.AddListener(() => { LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl("http://www.tencent.com/en-us/zc/termsofservice.shtml"); });
    }

    /// <summary>
    /// On Platform.Tencent the rate-the-app button is hidden; on every other platform the three
    /// policy-link buttons are hidden and the rate button shown. Store-review mode also hides
    /// feedback and help.
    /// </summary>
    private void SetBtnActive()
    {
        if (Global.platform == Platform.Tencent)
        {
            thumbUpButton.gameObject.SetActive(false);
        }
        else
        {
            TencentPrivateButton.gameObject.SetActive(false);
            TencentLicenseButton.gameObject.SetActive(false);
            TencentServiceButton.gameObject.SetActive(false);

            thumbUpButton.gameObject.SetActive(true);
        }

        if (!Global.userData.showGiftCode)
        {
            bonusExchangeButton.gameObject.SetActive(false);
            // Closes the gap left by the hidden gift-code button; for example an anchoredPosition
            // of (0, 0) becomes (0, -50). It runs once because SetBtnActive is called only from
            // Awake.
            buttons.anchoredPosition -= Vector2.up * 50;
        }

        if (Global.IsAppStoreVerify)
        {
            feedbackButton.gameObject.SetActive(false);
            helpButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Non-guests get false; guests get true, except when IsAppStoreVerify and isTencentGuest are
    /// both set.
    /// </summary>
    private bool IsNeedShowConnect()
    {
        if (!Global.isGuest)
        {
            return false;
        }
        else
        {
            if (Global.IsAppStoreVerify && Global.isTencentGuest)
            {
                return false;
            }
            return true;
        }
    }

    private void OnDestroy()
    {
        request.Unload();
    }

    #endregion

    /// <summary>
    /// Must be run as a coroutine: mInstance is set only after the asset request has completed and
    /// the instance has been created.
    /// </summary>
    public static IEnumerator Initialize()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Settings/SettingsPanel");
            yield return request;

            // The prefab must carry a SettingsPanel component, otherwise mInstance is left null
            // and Show fails on it.
            GameObject go = Instantiate(request.asset as GameObject);
            mInstance = go.GetComponent<SettingsPanel>();
        }
    }

    /// <summary>
    /// 显示设置面板
    /// </summary>
    public static IEnumerator Show()
    {
        if (mInstance == null)
        {
            // Global.locked stays true for the whole load and is cleared only once Initialize
            // returns.
            Global.locked = true;
            yield return Initialize();
            Global.locked = false;
        }

        mInstance.ShowInternal();
    }

    /// <summary>
    /// 隐藏设置面板
    /// </summary>
    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.HideInternal();
        }
    }

    // 显示窗口
    private void ShowInternal()
    {
        // Already visible: returning here keeps WindowChange from being posted twice for one
        // opening.
        if (popup.visible)
        {
            return;
        }

        // 推送窗口打开消息
        BackInfo info = new BackInfo(name);
        // Handing Hide over as the close callback lets whoever handles WindowChange close this
        // panel.
        info.close = Hide;

        EventCenter.Invoke("WindowChange", info);
        // Popup.Show runs through CoroutineProxy instead of this component's StartCoroutine.
        CoroutineProxy.Start(popup.Show());

        EventCenter.Invoke("UpdateNoticeNum", null);
    }

    // 隐藏窗口
    public void HideInternal()
    {
        // Same guard as ShowInternal, so hiding an already hidden popup posts no CloseWindow.
        if (!popup.visible)
        {
            return;
        }
        // 移除窗口
        BackInfo info = new BackInfo(mInstance.name);
        // The BackInfo is keyed by the same object name that was used in the WindowChange message.
        EventCenter.Invoke("CloseWindow", info);

        CoroutineProxy.Start(popup.Hide());
    }

    /// <summary>
    /// Slider callback: exactly 0 counts as muted and any other value unmutes and becomes the
    /// stored level; for example 0.35 gives musicOff false and music 0.35.
    /// </summary>
    public void OnMusicChange()
    {
        Settings.musicOff = (musicSlider.value == 0);
        Settings.music = musicSlider.value;
    }

    /// <summary>
    /// Same rule as OnMusicChange, applied to sound effects.
    /// </summary>
    public void OnSoundChange()
    {
        Settings.soundOff = (soundSlider.value == 0);
        Settings.sound = soundSlider.value;
    }

    /// <summary>
    /// Toggles mute; when unmuting, a stored level below 0.1 (say 0.05) is raised to 0.8, then the
    /// slider is moved to match the stored level.
    /// </summary>
    private void OnMusicOff()
    {
        Settings.musicOff = !Settings.musicOff;

        // 如果音量太小，会听不到，听不到就让人很奇怪了
        if (!Settings.musicOff && Settings.music < 0.1f)
        {
            Settings.music = 0.8f;
        }

        musicSlider.value = Settings.music;
    }

    /// <summary>
    /// Same toggle and 0.1 to 0.8 floor as OnMusicOff, for sound effects.
    /// </summary>
    private void OnSoundOff()
    {
        Settings.soundOff = !Settings.soundOff;

        // 如果音量太小，会听不到，听不到就让人很奇怪了
        if (!Settings.soundOff && Settings.sound < 0.1f)
        {
            Settings.sound = 0.8f;
        }

        soundSlider.value = Settings.sound;
    }

    private void OnThumbUp()
    {
        Utils.ToAppStore();
    }

    private void OnConnectFB()
    {
        EventCenter.Invoke("BindAccount", 1);
    }

    /// <summary>
    /// Only non-guests are logged out of the login platform; both guests and non-guests then enter
    /// the quit flow with the Setting source.
    /// </summary>
    private void OnDisconnet()
    {
        if (!Global.isGuest)
        {
            LoginPlatformManager.Instance.CurrentLoginPlatform.Logout();
        }
        UIQuit.Show(QuitSource.Setting);
    }

    private void OnBonusExchange()
    {
        // Moving this panel to first sibling draws it behind the child panel that is about to open
        // over it.
        transform.SetAsFirstSibling();
        StartCoroutine(BonusExchangePanel.Show());
    }

    private void OnFeedback()
    {
        // The platform's own customer-service entry is used only when both conditions hold;
        // otherwise the notice count is refreshed and the in-game feedback panel opens.
        if (Global.platform == Platform.Tencent && Global.OpenCustomerServiceEntrance)
        {
            FeedBackController.TencentFeedback();
        }
        else
        {
            EventCenter.Invoke("UpdateNoticeNum", null);

            transform.SetAsFirstSibling();
            StartCoroutine(FeedbackPanel.Show());
        }
    }

    private void OnAbout()
    {
        transform.SetAsFirstSibling();
        StartCoroutine(AboutPanel.Show());
    }

    private void OnHelp()
    {
        transform.SetAsFirstSibling();
        StartCoroutine(HelpPanel.Show());
    }

    private void OnNotification()
    {
        transform.SetAsFirstSibling();
        StartCoroutine(NotificationPanel.Show(null));
    }

    #region handler called from child panel

    /// <summary>
    /// 自己下某一个子Panel要弹出，控制逻辑在自己身上，而不是子Panel上
    /// </summary>
    /// <param name="showMask"></param>
    public static void OnChildShow(bool showMask)
    {
        // With showMask true the mask fades in and the panel stays visible underneath; with false
        // the whole container is hidden instead.
        if (mInstance != null)
        {
            if (showMask)
            {
                mInstance.mask.FadeIn();
            }
            else
            {
                mInstance.container.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 自己下某一个子Panel要消失
    /// </summary>
    /// <param name="hideMask"></param>
    public static void OnChildHide(bool hideMask)
    {
        // Undoes OnChildShow, so the flag must match the one the child passed on show; a mismatch
        // leaves the mask up or the container hidden.
        if (mInstance != null)
        {
            if (hideMask)
            {
                mInstance.mask.FadeOut();
            }
            else
            {
                mInstance.container.SetActive(true);
            }
        }
    }

    #endregion
}
