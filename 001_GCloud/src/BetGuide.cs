/*
 * Runs a one-time tutorial for betting on the wheel. StartGuide uses Init to load and instantiate
 * the guide prefab, and the instance's Awake queues Show as a GameTask that runs once the camera
 * is in Play and the pet guide is not active. Show walks through a spoken message, a drag on the
 * ring until the bet multiple changes, a second message, a forced tap on the wheel button and a
 * finish message. Each message stage shares isCoroutine with ShowUnlock, so the wait ends either
 * on a click or when the message times out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BetGuide : MonoBehaviour {
    public GameObject unlockGuide;
    public Text unlockText;
    public GuideDrag drag;
    public GuideClick click;
    public GameObject nextBtn;
    public GuideMask mask;
    public RectTransform wheelBtnRect;
    public RectTransform ringRect;
    public static bool inGuide = false;
    private bool isCoroutine = false;
    /// <summary>
    /// Keeps the wheel button blocked until the tap stage. Other code reads it through
    /// wheelButtonEnabled.
    /// </summary>
    private bool wheelButtonLock = true;

    public static BetGuide guide;
    private static GameAssetRequest request;

    /// <summary>
    /// Returns true when no guide instance exists, so the wheel button works normally outside the
    /// tutorial.
    /// </summary>
    public static bool wheelButtonEnabled {
        get { return guide == null || !guide.wheelButtonLock; }
    }

    public static void StartGuide() {
        CoroutineProxy.Start(Utils.KeepLocked(Init()));
    }

    public static IEnumerator Init() {
        yield return UIBet.Initialize();
        yield return Wheel.Instance.LoadRingTexture();
        // On the super wheel no guide is created, and a later StartGuide call tries again.
        if (Wheel.OnSuperWheel) yield break;
        // The null check prevents a second instance. The request is kept static so OnDestroy can
        // unload it.
        if (guide == null) {
            request = GameAssets.LoadAsync<GameObject>("Guide/BetGuide");
            yield return request;
            guide = Instantiate(request.asset as GameObject).GetComponent<BetGuide>();
        }
    }

    private void Awake() {
        mask.gameObject.SetActive(false);
        AddTask();
    }

    private bool _enableRing = true;
    private GameTask _guideTask;

    private void AddTask() {
        // The ?? reuses the existing task if AddTask is called again.
        _guideTask = _guideTask ?? new GameTask(() => StartCoroutine(Show()), Predicate);
        _guideTask.Invoke();
    }

    private bool Predicate() {
        return Global.camera.status == CameraStatus.Play && !GuideMgr.Instance.IsGuideingById(GuideID.Pet);
    }

    private IEnumerator Show() {
        inGuide = true;
        wheelButtonLock = true;
        canClick = false;
        isCoroutine = true;
        // The coroutine is started by name so that StopCoroutine("ShowUnlock") can cancel it.
        StartCoroutine("ShowUnlock", 1);
        mask.Show(null, true); //首次引导全屏
        // The loop ends on a click once canClick is true, which happens 3 s in. Otherwise it ends
        // when ShowUnlock clears isCoroutine after 2 more seconds.
        while (isCoroutine) {
            if (Input.GetMouseButtonDown(0) && canClick) break;

            yield return null;
        }
        // If isCoroutine is still true, the player clicked early. In that case stop ShowUnlock,
        // hide its panel and return nextBtn to this object, as ShowUnlock would have done.
        if (isCoroutine) {
            StopCoroutine("ShowUnlock");
            unlockGuide.gameObject.SetActive(false);
            nextBtn.gameObject.SetActive(false);
            nextBtn.transform.SetParent(transform, false);
        }
        isCoroutine = false;
        mask.Hide(true);
        yield return null;

        isCoroutine = true;
        mask.Show(new GuideMaskTarget(ringRect, Vector2.one * 1.5f), true); //引导拖拽
        drag.Show(new Vector2(100, 60), new Vector2(-100, 60));
        // Waits until BetData.Multiple equals the unlocked multiple.
        yield return WaitForMultipleChange(BetData.UnlockedMultiple);
        drag.Hide();
        isCoroutine = false;
        mask.Hide(false);
        yield return null;

        // Rotate handling stays off for the remaining stages and is turned back on just before the
        // tutorial ends.
        BetRotateModel.EnableHandle = false;
        canClick = false;
        isCoroutine = true;
        mask.Show(null, true); //全屏
        StartCoroutine("ShowUnlock", 2);
        while (isCoroutine) {
            if (Input.GetMouseButtonDown(0) && canClick) break;

            yield return null;
        }
        if (isCoroutine) {
            StopCoroutine("ShowUnlock");
            unlockGuide.gameObject.SetActive(false);
            nextBtn.gameObject.SetActive(false);
            nextBtn.transform.SetParent(transform, false);
        }
        isCoroutine = false;
        mask.Hide(true);
        yield return null;

        // Unlocks the wheel button only for this tap stage.
        wheelButtonLock = false;
        isCoroutine = true;
        click.gameObject.SetActive(true);
        mask.Show(new GuideMaskTarget(wheelBtnRect, Vector2.one * 1.5f), true); //引导点击
        click.Show(new GuideClickTarget(wheelBtnRect, 1.5f, Vector3.up * 0.4f), 0.5f);
        yield return WaitForClickWheel();
        mask.Hide(true);
        while (Wheel.playing) yield return null;
        yield return new WaitForSeconds(0.5f);

        canClick = false;
        isCoroutine = true;
        StartCoroutine("ShowUnlock", 3);
        while (isCoroutine) {
            if (Input.GetMouseButtonDown(0) && canClick) break;

            yield return null;
        }
        if (isCoroutine) {
            StopCoroutine("ShowUnlock");
            unlockGuide.gameObject.SetActive(false);
            nextBtn.gameObject.SetActive(false);
            nextBtn.transform.SetParent(transform, false);
        }
        isCoroutine = false;
        yield return null;

        BetRotateModel.EnableHandle = true;
        inGuide = false;
        DailyTaskModule.RecordMainMission("unLock", 1, "bet");
        // Destroying the object runs OnDestroy, which completes the task and clears the statics
        // before the next unlock guide starts.
        Destroy(gameObject);
        FucUnlockMgr.Instance.NextUnlockGuide();
    }

    /// <summary>
    /// The step value picks the audio and text. Any value other than 1 to 3 shows the panel with
    /// its old text. The timing runs: panel shown, next button and clicks allowed at 3 s,
    /// everything hidden at 5 s.
    /// </summary>
    private IEnumerator ShowUnlock(int step) {
		if (step == 1) {
			PlayAudio ("Wheel_bet_guide_unlock.mp3");
			unlockText.text = Language.GetText ("Wheel.bet.guide.unlock");
		}
		if (step == 2) {
			PlayAudio ("Wheel_bet_guide_energyCost.mp3");
			unlockText.text = string.Format (Language.GetText ("Wheel.bet.guide.multiple"), BetData.UnlockedMultiple);
		}
		if (step == 3) {
			PlayAudio ("Wheel_bet_guide_finish.mp3");
			unlockText.text = Language.GetText ("Wheel.bet.guide.finish");
		}
		unlockGuide.gameObject.SetActive (true);

        yield return new WaitForSeconds(3);
        nextBtn.transform.SetParent(unlockGuide.transform, false);
        nextBtn.gameObject.SetActive(true);
        canClick = true;
        yield return new WaitForSeconds(2);
        unlockGuide.gameObject.SetActive(false);
        nextBtn.transform.SetParent(transform, false);
        nextBtn.gameObject.SetActive(false);

        isCoroutine = false;
    }

    private IEnumerator WaitForMultipleChange(int multiple) {
		PlayAudio ("Wheel_bet_guide_clickBet.mp3");
		while (BetData.Multiple != multiple) yield return null;
		click.Hide ();
		GuideAudioPlayer.Instance.StopAudio ();
    }

    private IEnumerator WaitForClickWheel() {
		PlayAudio ("NewGuide_8.mp3");
		while (!Wheel.playing) yield return null;
		click.Hide ();
		GuideAudioPlayer.Instance.StopAudio ();
    }

    private bool mCanClick;

    /// <summary>
    /// The setter writes the inverse into Global.locked. The getter also requires Global.locked to
    /// be false, so a lock set elsewhere blocks the click.
    /// </summary>
    private bool canClick {
        get { return mCanClick && !Global.locked; }
        set {
            mCanClick = value;
            Global.locked = !value;
        }
    }

	private void PlayAudio(string audioName)
	{
		GuideAudioPlayer.Instance.PlayAudio (audioName);
	}

    private void OnDestroy() {
        _guideTask.Complete();
        guide = null;
        inGuide = false;
        // Unloads the prefab request that Init stored.
        request.Unload();
        request = null;
    }
}
