/*
 * Runs the main HUD of the slingshot scene. Update compares the static visible flag with
 * Global.isPopup and slides the side button columns between their shown and hidden x positions.
 * EventCenter events keep the bird and magic-stick counts current while the component is enabled.
 * OnEnter and OnEnterFriend switch the controls between the player's own scene and a friend's.
 * Button handlers open panels, start purchases or navigate through view.context, and using a magic
 * stick posts to the server before it updates view.data and plays a timed effect.
 */
using System;
using System.Collections;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class AngryBirdMainUI : MonoBehaviour
{
    public RectTransform message;
    public RectTransform helpBtn;
    public RectTransform friend;    // 好友按钮
    public RectTransform returnBtn;
    public RectTransform exitBtn;

    public RectTransform bird;
    public RectTransform birdIcon;
    public RectTransform magicStick;
    public RectTransform clickMe;
    public Text birdCount;
    public Text magicStickCount;    // 飞碟次数

    public Text actionTime;         //活动时间
    public Text remainTime;         //剩余时间
    public Text remainLabel;        //剩余标签
    public GameObject disableBtns;  //禁用按钮

    public GameObject disableAll;   // 禁用所有面板（引导专用）

    public GameObject magicStickEffect;
    public GameObject messageRedPoint;

    /// <summary>
    /// Static, so every instance shares it: true once the button columns have been placed at their
    /// shown positions, and Update compares it with Global.isPopup.
    /// </summary>
    private static bool visible = false;

    public AngryBirdView view;

    /// <summary>
    /// Time.time of the last "click me" hint; -1 means the hint has not been shown yet.
    /// </summary>
    private float clickMeLastShowTime = -1;

    public static bool Visible
    {
        get { return visible; }
    }


    private void Awake()
    {
        disableBtns.SetActive(false);
        disableAll.SetActive(false);
        messageRedPoint.SetActive(false);
        magicStickEffect.SetActive(false);
        remainTime.gameObject.SetActive(false);
        remainLabel.gameObject.SetActive(false);
        clickMe.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // Snaps the buttons to their hidden positions without a tween and sets visible to false,
        // so the next Update with no popup open slides them back in.
        this.SetBtnsVisible(false, false);
        remainTime.text = string.Empty;
        actionTime.text = string.Empty;
        // Registered here and removed in OnDisable, so count changes reach the labels only while
        // the HUD is enabled.
        EventCenter.AddListener<object>("ShotBirdChanged", OnShotBirdChanged);
        EventCenter.AddListener<object>("MagicStickChanged", OnMagicStickChanged);
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener<object>("ShotBirdChanged", OnShotBirdChanged);
        EventCenter.RemoveListener<object>("MagicStickChanged", OnMagicStickChanged);
    }

    private void Update()
    {
        // The columns show whenever no popup is open; comparing with visible starts a tween once
        // per change instead of every frame.
        bool v = !Global.isPopup;
        if (v != visible)
        {
            this.SetBtnsVisible(v, true);
        }
    }


    private void SetBtnsVisible(bool value, bool animation)
    {
        // Target x values: shown puts friend, bird and magic stick at -50, message, help and
        // return at 50 and exit at 38; hidden puts them at 60, -60 and -48.
        float f = value ? -50 : 60;
        float a = value ? 50 : -60;
        float r = value ? 38 : -48;

        // Tweens only on a real state change with animation requested; otherwise it snaps, which
        // also re-applies the positions when value already matches.
        if (visible != value && animation)
        {
            this.message.DOAnchorPosX(a, Config.MainUITweenDuration);
            this.helpBtn.DOAnchorPosX(a, Config.MainUITweenDuration);
            this.exitBtn.DOAnchorPosX(r, Config.MainUITweenDuration);
            this.returnBtn.DOAnchorPosX(a, Config.MainUITweenDuration);

            this.friend.DOAnchorPosX(f, Config.MainUITweenDuration);
            this.bird.DOAnchorPosX(f, Config.MainUITweenDuration);
            this.magicStick.DOAnchorPosX(f, Config.MainUITweenDuration);
        }
        else
        {
            this.SetAnchorPosX(this.message, a);
            this.SetAnchorPosX(this.helpBtn, a);
            this.SetAnchorPosX(this.exitBtn, r);
            this.SetAnchorPosX(this.returnBtn, a);

            this.SetAnchorPosX(this.friend, f);
            this.SetAnchorPosX(this.bird, f);
            this.SetAnchorPosX(this.magicStick, f);
        }

        visible = value;
    }

    public void SetGuiding(bool guiding)
    {
        this.message.gameObject.SetActive(!guiding);
        this.helpBtn.gameObject.SetActive(!guiding);
        this.friend.gameObject.SetActive(!guiding);
        this.magicStick.gameObject.SetActive(!guiding);
        this.birdCount.gameObject.SetActive(!guiding);
    }

    public void SetRemainTimeActive()
    {
        // The remaining-time pair is visible only in the player's own scene and only before the
        // gift has refreshed.
        bool value = view.data.isSelfSecne && !view.data.giftRefreshed;

        if (this.remainTime.gameObject.activeSelf != value)
        {
            this.remainTime.gameObject.SetActive(value);
            // Cleared on each toggle so an old countdown is not shown before the next
            // UpdateWindbellTime call.
            this.remainTime.text = string.Empty;
        }

        if (this.remainLabel.gameObject.activeSelf != value)
        {
            this.remainLabel.gameObject.SetActive(value);
        }
    }

    public void UpdateActionTime(int remainSeconds)
    {
        if (this.actionTime.gameObject.activeSelf)
        {
            // Skipped while the label is hidden; for example 93784 s is 1 day 2 h 3 min 4 s and
            // gives "01", "02", "03", with seconds not shown.
            TimeSpan ts = new TimeSpan(0, 0, remainSeconds);
            string day = ts.Days.ToString().PadLeft(2, '0');
            string hour = ts.Hours.ToString().PadLeft(2, '0');
            string minute = ts.Minutes.ToString().PadLeft(2, '0');
            this.actionTime.text = string.Format(Language.GetText("AngryBird.main.actionTime"), day, hour, minute);
        }
    }
    public void UpdateWindbellTime(int remainSeconds)
    {
        if (this.remainTime.gameObject.activeSelf)
        {
            TimeSpan ts = new TimeSpan(0, 0, remainSeconds);
            // Hours is the part within the day; for example 3725 s gives "01:02:05".
            string hour = ts.Hours.ToString().PadLeft(2, '0');
            string minute = ts.Minutes.ToString().PadLeft(2, '0');
            string second = ts.Seconds.ToString().PadLeft(2, '0');
            this.remainTime.text = hour + ":" + minute + ":" + second;
        }
    }

    public void ShowClickMe()
    {
        this.clickMe.gameObject.SetActive(true);
        this.clickMe.transform.localScale = Vector3.zero;
        // The hint starts at scale 0, grows to full size over 0.15 s after a 3 s delay, stays for
        // 3 s, shrinks over 0.1 s and is then deactivated.
        this.clickMe.transform.DOScale(1f, 0.15f).SetDelay(3).OnComplete(() =>
            clickMe.transform.DOScale(0f, 0.1f).SetDelay(3).OnComplete(() =>
                clickMe.gameObject.SetActive(false)
                )
            );
    }

    public void SetBtnsEnable(bool value)
    {
        // The blocking overlay stays active while guideTimes > 0, so SetBtnsEnable(true) does not
        // unblock the buttons during the guide.
        this.disableBtns.SetActive(!value || view.data.guideTimes > 0);
    }

    public void OnEnter()
    {
        this.returnBtn.gameObject.SetActive(false);
        this.exitBtn.gameObject.SetActive(true);
        this.magicStick.gameObject.SetActive(true);
        this.SetBtnsEnable(true);
        this.SetRemainTimeActive();

        // The counts are read from view.data on entry; after that the EventCenter handlers keep
        // them current.
        this.birdCount.text = view.data.shotBird.ToString();
        this.magicStickCount.text = view.data.magicStick.ToString();

        this.messageRedPoint.SetActive(view.data.msgCount != 0);

        // The hint shows on the first entry and then at most once per 60 s; with the last showing
        // at 100 s, entering at 150 s skips it and entering at 161 s shows it.
        if (clickMeLastShowTime < 0 || (Time.time - clickMeLastShowTime) > 60)
        {
            clickMeLastShowTime = Time.time;
            this.ShowClickMe();
        }
    }

    public void OnEnterFriend()
    {
        this.returnBtn.gameObject.SetActive(true);
        this.exitBtn.gameObject.SetActive(false);
        this.magicStick.gameObject.SetActive(false);
        this.SetRemainTimeActive();
    }

    private void OnShotBirdChanged(object args)
    {
        // args carries the new count and is shown through ToString.
        this.birdCount.text = args.ToString();
    }

    private void OnMagicStickChanged(object args)
    {
        this.magicStickCount.text = args.ToString();
    }

    public void OnMessageClick()
    {
        // The unread count is cleared locally before the panel opens and fetches messages.
        view.data.msgCount = 0;
        this.messageRedPoint.SetActive(false);
        StartCoroutine(AngryBirdMessagePanel.Show());
    }

    public void OnHelpClick()
    {
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.AngryBirdHelpPanel));
    }

    public void OnFriendClick()
    {
        // With no friend of this type, FriendsController.Route runs instead of the friend panel.
        if (MonoSingleton<FriendMgr>.Instance.HasAnyFriend(FriendType.FBandTencent))
        {
            StartCoroutine(AngryBirdFriendPanel.Show(JumpFormType.None));
        }
        else
        {
            FriendsController.GetInstance().Route();
        }
    }

    public void OnOpenFriendPanel(JumpFormType formType)
    {
        StartCoroutine(AngryBirdFriendPanel.Show(formType));
    }

    public void OnReturnClick()
    {
        StartCoroutine(view.context.ExitFriend());
    }

    public void OnExitClick()
    {
        // Runs through CoroutineProxy rather than this component, whose StartCoroutine coroutines
        // Unity stops when its object is deactivated.
        CoroutineProxy.Start(view.context.Exit());
    }

    public void OnExchangeClick()
    {
        StartCoroutine(AngryBirdExchangePanel.Show());
    }

    public void OnBirdClick()
    {
        QuickBuyProp.Buy("snowBall", "action", "slingshot");
    }

    public void OnMagicStickClick()
    {
        // With no sticks left or the gift already refreshed, the purchase flow opens; otherwise a
        // confirmation dialog calls OnUseMagicStick on confirm.
        if (view.data.magicStick <= 0 || view.data.giftRefreshed)
        {
            QuickBuyProp.Buy("magicBottle", "action", "slingshot");
        }
        else
        {
            string message = Language.GetText("AngryBird.main.useMagicStick");
            PropertyDialogContext.Instance.Show("magicBottle", message, this.OnUseMagicStick);
        }
    }

    private void OnUseMagicStick()
    {
        // The loading flag is set before the request and cleared first in the callback on both
        // outcomes.
        Global.loadingActive = true;
        HTTP.Submit("slingshot/useMagicBottle/", null, json =>
        {
            Global.loadingActive = false;
            if (JsonUtils.GetRequestRet(json) == 0)
            {
                // On success the "data" object updates the model, the effect plays and the dialog
                // closes; on failure the dialog stays open.
                json = JsonUtils.GetJson(json, "data");

                view.data.OnUseMagicStick(json);
                StartCoroutine(this.UseMagicStick());
                PropertyDialogContext.Instance.Hide();
            }
            else
            {
                NetUtils.BadNetwork();
            }
        });
    }

    public IEnumerator UseMagicStick()
    {
        AudioPlayer.Play("AngryBirdUseMagicStick.mp3");

        // Timeline: darkening and the effect start at 0 s, slingshot input is blocked until 0.6 s,
        // the refresh happens at 0.6 s, the scene brightens at 2.6 s and the effect ends at 5.6 s.
        view.DarkScene(true);
        magicStickEffect.SetActive(true);

        view.slingshot.touchEnabled = false;
        yield return new WaitForSeconds(0.6f);
        view.slingshot.touchEnabled = true;

        view.context.OnWindbellRefresh();
        yield return new WaitForSeconds(2);
        view.DarkScene(false);
        yield return new WaitForSeconds(3);
        magicStickEffect.SetActive(false);
    }

    public void OnLoadBird()
    {
        birdIcon.localScale = Vector3.zero;
        // OutBack overshoots past scale 1 before it settles, giving the icon a pop-in.
        birdIcon.DOScale(1f, 0.5f).SetEase((Ease.OutBack));
    }

    void SetAnchorPosX(RectTransform target, float x)
    {
        // Only x changes; the current y is kept.
        target.anchoredPosition = new Vector2(x, target.anchoredPosition.y);
    }
}
