/*
 * Runs the on-screen side of the slingshot scene: the entry sequence, entering and leaving a
 * friend's scene, the first-time guide, and some test helpers. All state comes from the
 * AngryBirdContext singleton, so the view keeps no copy of it. OnEnter is a coroutine with a fixed
 * order. It hides the UI and plays the start animation, then after half a second shows the UI with
 * the dragon and windbell state. After the UI tween time it loads a bird and either starts the
 * guide or enables touch. The guide's loaded assets are freed by the Stop methods, which OnDestroy
 * also calls before notifying the context.
 */
using DG.Tweening;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AngryBirdView : MonoBehaviour {
    /// <summary>
    /// Both properties go to the singleton on every access, so they always reflect the context's
    /// current data.
    /// </summary>
    public AngryBirdData data {
        get {
            return AngryBirdContext.Instance.data;
        }
    }

    public AngryBirdContext context {
        get {
            return AngryBirdContext.Instance;
        }
    }

    public AngryBirdMainUI mainUI;
    public AngryBirdReward reward;
    public AngryBirdDragon dragon;    
    public AngryBirdFriendHead friendHead;
    public Slingshot slingshot;
    public Windbell windbell;

    public Animator animator;

    public Image middle;
    public MeshRenderer background;

    private GameAssetRequest guideDragRequest;
    private GameAssetRequest guideDialogRequest;

    private GuideDrag guideDrag;
    private GuideDialog guideDialog;

    public IEnumerator OnEnter() {
        yield return 0;

        mainUI.gameObject.SetActive(false);
        mainUI.OnEnter();
        // guideTimes is checked twice: here to darken the scene before the start animation, and
        // again after the bird loads to start the guide.
        if (data.guideTimes > 0) {
            DarkScene(true);
            mainUI.SetGuiding(true);
        }
        friendHead.gameObject.SetActive(false);
        // The windbell first shows the empty gift set; the real gifts are applied after the
        // half-second wait, together with the UI.
        windbell.UpdateGifts(data.EmptyGifts, false);
        // Touch stays off through the whole entry; it is turned back on at the end, or by
        // StartGuide once the drag hint is up.
        slingshot.touchEnabled = false;

        animator.SetTrigger("Start");

        yield return new WaitForSeconds(0.5f);

        mainUI.gameObject.SetActive(true);
        // Shell visibility and whether the dragon sits in front of the windbell both follow
        // currentDragon.
        dragon.SetShellVisible(data.currentDragon);
        dragon.isInFrontOfWindbell = data.currentDragon;
        dragon.fly = true;
        windbell.UpdateGifts(data.currentGifts, true);
        windbell.SetSuperGift(data.currentSuperGiftId);
        windbell.OnRefresh();
      
        yield return new WaitForSeconds(Config.MainUITweenDuration);

        slingshot.LoadBird();
        reward.PlayEntryAppear();
      
        if (data.guideTimes > 0) {
            StartCoroutine(StartGuide());
        } else {
            slingshot.touchEnabled = true;
        }
    }

    public void OnEnterFriend() {
        friendHead.standBy = true;

        friendHead.gameObject.SetActive(true);
        friendHead.UpdateFriend();
        windbell.UpdateGifts(data.currentGifts, true);
        windbell.SetSuperGift(data.currentSuperGiftId);
        mainUI.OnEnterFriend();

        dragon.SetShellVisible(data.currentDragon);
        dragon.isInFrontOfWindbell = data.currentDragon;
        dragon.fly = true;
    }

    public void OnExitFriend() {
        friendHead.gameObject.SetActive(false);
        windbell.UpdateGifts(data.currentGifts, false);
        windbell.SetSuperGift(data.currentSuperGiftId);
        mainUI.OnEnter();

        dragon.SetShellVisible(data.currentDragon);
        dragon.isInFrontOfWindbell = data.currentDragon;
        dragon.fly = true;
    }

    /// <summary>
    /// When value is false the disableAll overlay is shown to block the main UI buttons, and
    /// slingshot touch is turned off with it.
    /// </summary>
    public void SetInteractable(bool value) {
        mainUI.disableAll.gameObject.SetActive(!value);
        slingshot.touchEnabled = value;
    }

    /// <summary>
    /// Loads the two guide prefabs one after another, shows the dialog and waits for it, then shows
    /// a drag hint from the slingshot down 160 units. Touch is enabled only after that. The dialog
    /// is destroyed at the end, but the drag hint stays until StopGuideDrag.
    /// </summary>
    private IEnumerator StartGuide() {
        slingshot.touchEnabled = false;
        mainUI.SetBtnsEnable(false);
        guideDragRequest = GameAssets.LoadAsync<GameObject>("Guide/GuideDrag");
        yield return guideDragRequest;
        guideDialogRequest = GameAssets.LoadAsync<GameObject>("Guide/GuideDialog");
        yield return guideDialogRequest;

        GameObject dialogObj = Instantiate(guideDialogRequest.asset as GameObject);
        guideDialog = dialogObj.GetComponent<GuideDialog>();
        guideDialog.SetParent(mainUI.transform, false);
        guideDialog.SetDialogText("AngryBird.Guide.Tips1");
        yield return guideDialog.Show("AngryBirdGuideIntroduction.mp3", false, 5.5f);

        GameObject dragObj = Instantiate(guideDragRequest.asset as GameObject);
        guideDrag = dragObj.GetComponent<GuideDrag>();
        guideDrag.Show(slingshot.wrapper.anchoredPosition, slingshot.wrapper.anchoredPosition - Vector2.up * 160, 1f);
        slingshot.touchEnabled = true;

        StopGuideDialog();
    }

    private bool _shotSucceedForGuide;

    public void OnCheckShotSucceed() {
        _shotSucceedForGuide = true;
    }

    /// <summary>
    /// Null checks plus clearing both fields mean repeated calls are harmless, which matters
    /// because StartGuide and OnDestroy both call it.
    /// </summary>
    public void StopGuideDialog() {
        if (guideDialog != null) {
            Destroy(guideDialog.gameObject);
        }
        if (guideDialogRequest != null) {
            guideDialogRequest.Unload();
        }
        guideDialog = null;
        guideDialogRequest = null;
    }

    public void StopGuideDrag() {
        if (guideDrag != null) {
            Destroy(guideDrag.gameObject);
        }
        if (guideDragRequest != null) {
            guideDragRequest.Unload();
        }
        guideDrag = null;
        guideDragRequest = null;
    }

    public void OnGuideFinished(float delay) {
        DailyTaskModule.RecordMainMission("unLock", 1, "slingshot");
        StartCoroutine(DelayFinishGuide(delay));
    }

    /// <summary>
    /// Input is blocked for the delay. Resetting guideTimes to 0 keeps the next OnEnter from
    /// darkening the scene or starting the guide again.
    /// </summary>
    IEnumerator DelayFinishGuide(float delay) {
        SetInteractable(false);
        yield return new WaitForSeconds(delay);
        SetInteractable(true);
        DarkScene(false);
        mainUI.SetGuiding(false);
        data.guideTimes = 0;
        string awardText = Language.GetText("AngryBird.main.guideFinish");
        PropertyDialogContext.Instance.Show("snowBall", awardText);
        AudioPlayer.Play("AngryBirdGuideAward.mp3");
        mainUI.SetBtnsEnable(true);
    }

    /// <summary>
    /// Both tweens take 0.3s. The background material fades to black at alpha 0.6 (dark) or 0, and
    /// the middle image is tinted to 0.4 grey or back to white.
    /// </summary>
    public void DarkScene(bool dark) {//加暗背景
        Color color = Color.black;
        color.a = dark ? 0.6f : 0.0f;
        background.GetSharedMaterial().DOColor(color, 0.3f);

        float brightness = dark ? 0.4f : 1;
        color = new Color(brightness, brightness, brightness, 1);
        middle.DOColor(color, 0.3f);
    }

    public void OnTestDragon() {
        StartCoroutine(TestDragon());
    }

    /// <summary>
    /// Plays the dragon hit and gift burst, then builds a 12-entry object keyed "1" to "12".
    /// Entries cycle by i % 3 through money, tili and pic; for example, i = 4 gives key "5" and 4 %
    /// 3 = 1, so tili.
    /// </summary>
    IEnumerator TestDragon() {
        yield return Global.assets.LoadAssets();

        dragon.OnHit();
        yield return dragon.BombGifts();

        windbell.OnHit();

        JsonData values = new JsonData();
        values.SetJsonType(JsonType.Object);
        for (int i = 0; i < 12; ++i) {
            JsonData obj;
            if (i % 3 == 0) {
                obj = JsonMapper.ToObject("{\"type\": \"money\", \"value\": 100000}");
            } else if (i % 3 == 1) {
                obj = JsonMapper.ToObject("{\"type\": \"tili\", \"value\": 10}");
            } else {
                obj = JsonMapper.ToObject("{\"type\": \"pic\", \"picId\": 1}");
            }
            values[(i + 1).ToString()] = obj;
        }
        yield return slingshot.PlayDragonReward(values);
    }

    public void OnTestUseMagicStick() {
        StartCoroutine(TestUseMagicStick());
    }

    /// <summary>
    /// Fills all 12 gifts and sets the entry flags, then starts the magic stick animation without
    /// waiting on it. After 0.6s it hits the windbell and redraws it with the current gifts.
    /// </summary>
    public IEnumerator TestUseMagicStick() {
        windbell.UpdateGifts(data.EmptyGifts, false);
        data.gifts = new bool[12];
        data.isEntered = true;
        data.isSelfSecne = true;
        for (int i = 0; i < 12; ++i) {
            data.gifts[i] = true;
        }
        StartCoroutine(mainUI.UseMagicStick());
        yield return new WaitForSeconds(0.6f);
        windbell.OnHit();
        windbell.UpdateGifts(data.currentGifts, true);
        windbell.OnRefresh();
    }

    void OnDestroy() {
        StopGuideDrag();
        StopGuideDialog();
        AngryBirdContext.Instance.OnViewDestroy();
    }
}
