/*
 * Runs one tutorial guide as a chain of Unity coroutines. StartGuide calls Init, waits in Start
 * for the wheel to stop, runs the subclass's MainGuide, then calls Exit. The protected helpers
 * show dialogs, masks, pointing fingers and swipe hints through UIGuide, then wait for a click,
 * camera status, guide event or time before returning. The locked property,
 * GuideMgr.Instance.WheelButtonEnabled and Global.camera.locked are shared switches that helpers
 * raise while a hint is shown and restore afterwards. Click waits share the _fingerTarget,
 * _curButton and _isClick fields between WaitForClick and the button listener.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GuideBase
{
    /// <summary>
    /// Set by the constructor; only logged and returned by GetGuideID.
    /// </summary>
    protected GuideID _type;
    /// <summary>
    /// Hold the object and Button of the current WaitForClick, read later by the onClick listener
    /// to unsubscribe and to match the clicked object.
    /// </summary>
    GameObject _fingerTarget;
    Button _curButton;


    public bool IsFirstShow = true;
    public bool IsCompleted { get; protected set; }

    /// <summary>
    /// Cleared before a listener is added and set by OnClickCallBack; WaitFingerClickFinish polls
    /// it.
    /// </summary>
    bool _isClick;
    bool mLocked;

    /// <summary>
    /// A write reaches Global.locked only when the value changes. mLocked tracks only writes made
    /// here, so if Global.locked is changed elsewhere, a set to the value mLocked already holds
    /// does nothing.
    /// </summary>
    protected bool locked
    {
        get { return mLocked; }
        set
        {
            if (mLocked != value)
            {
                mLocked = value;
                Global.locked = value;
            }
        }
    }

    /// <summary>
    /// Init runs here as well as in StartGuide, so Global.IsGuide becomes true as soon as a guide
    /// is constructed.
    /// </summary>
    public GuideBase(GuideID type)
    {
        _type = type;
        Init();
    }

	public GuideID GetGuideID()
	{
		return _type;
	}

    void Init()
    {
        IsCompleted = false;
        Global.IsGuide = true;
    }

	protected virtual IEnumerator Start()
	{
        if (Debug.enabled)
            Debug.Log("Start Guide :" + _type);
        yield return WaitForWheelPlayFinish();
	}

	protected virtual IEnumerator MainGuide()
	{
        yield return 0;
	}

    /// <summary>
    /// Helpers that call Exit early end only their own nested coroutine, so MainGuide keeps running
    /// after them. The Exit at the end then returns at once because IsCompleted is already true.
    /// </summary>
    public IEnumerator StartGuide()
    {
        Init();
        yield return Start();
        yield return MainGuide();
        Exit();
    }

	/// <summary>
	/// Cleanup runs at most once, since the first run sets IsCompleted. When Global.userData.guide
	/// is above zero, it returns without touching IsGuide, the lock or the UI.
	/// </summary>
	public virtual void Exit()
	{
        if (IsCompleted || Global.userData.guide > 0)
            return;

        IsCompleted = true;
        Global.IsGuide = false;
        locked = false;

        GuideMgr.Instance.ExitGuide();
        if (UIGuide.Instance != null)
        {
            UIGuide.Instance.Hide();
        }
        if (Debug.enabled)
            Debug.Log("Exit Guide :" + _type);

	}

    /// <summary>
    /// locked is raised only around ShowMask. ShowDialogList then does its own locking, and the
    /// mask is hidden only if UIGuide still exists after the dialogs.
    /// </summary>
    protected IEnumerator ShowDialogListOnMask(params int[] idList)
    {
        locked = true;

        UIGuide.Instance.ShowMask(true);

        locked = false;

        yield return ShowDialogList(idList);

		if(UIGuide.Instance != null)
        {
            UIGuide.Instance.HideMask(true);
        }
    }

    /// <summary>
    /// Ids with no config are skipped, so ids {3, 99, 5} with no item for 99 show two dialogs, each
    /// awaited before the next. Afterwards everything is unlocked, whatever the earlier state.
    /// </summary>
    protected IEnumerator ShowDialogList(params int[] idList)
    {
        LockAll();

        List<DialogConfigItem> diaList = new List<DialogConfigItem>();
        for (int i = 0; i < idList.Length; i++)
        {
            var dialog = GuideConfig.Instance.GetDialogConfigItem(idList[i]);
            if (dialog != null)
                diaList.Add(dialog);
        }

        for (int i = 0; i < diaList.Count; i ++)
        {
			if(UIGuide.Instance != null)
            	yield return UIGuide.Instance.ShowDialog(diaList[i]);
        }

        HideDialog();

		locked = false;
        GuideMgr.Instance.WheelButtonEnabled = true;
        Global.camera.locked = false;

        UnlockAll();
    }

    /// <summary>
    /// Non-waiting counterpart of ShowDialogList; the looked-up config is passed on without a null
    /// check.
    /// </summary>
    protected void ShowDialog(int id)
    {
        DialogConfigItem dialog = GuideConfig.Instance.GetDialogConfigItem(id);
        if (UIGuide.Instance != null)
        {
            UIGuide.Instance.ShowDialogSyn(dialog);
        }
    }

    protected void HideDialog()
    {
        if (UIGuide.Instance != null)
        {
            UIGuide.Instance.HideDialog();
        }
    }

    protected void HideFinger()
    {
        UIGuide.Instance.HideFinger();
    }

    /// <summary>
    /// A missing config ends the guide. Otherwise it waits ShowDelay seconds, shows the optional
    /// dialog, masks MaskTarget, the whole screen or nothing, plays audio and shows the finger,
    /// then waits for a click on FingerTarget.
    /// </summary>
    protected IEnumerator ShowFingerById(int id)
    {
        LockClick();

        FingerConfigItem cfg = GuideConfig.Instance.GetFingerConfigItem(id);

        if (cfg == null)
        {
            Exit();
            yield break;
        }

        // WaitForTime sets locked to true and then false, so locked is false after the delay even
        // though LockClick raised it.
        yield return WaitForTime(cfg.ShowDelay);

        if (cfg.DialogId > 0)
            ShowDialog(cfg.DialogId);

        if (cfg.ShowMask)
        {
            locked = true;
            if (!string.IsNullOrEmpty(cfg.MaskTarget))
            {
                UIGuide.Instance.ShowMaskBykey(true, cfg.MaskTarget);
            }
            else
            {
                UIGuide.Instance.ShowMask(true);
            }
            locked = false;
        }
        else
            UIGuide.Instance.HideMask(false);

        PlayAudio(cfg.AudioName);
        UIGuide.Instance.ShowFinger(cfg.FingerTarget);

        yield return WaitForClick(cfg.FingerTarget);

        // Restores the wheel button and camera that LockClick disabled.
        UnlockAll();
        UIGuide.Instance.HideMask(true);
        UIGuide.Instance.HideDialog();
    }

    /// <summary>
    /// Non-waiting variant; it locks the camera, and nothing in this method unlocks it again.
    /// </summary>
    public void ShowFingerOutMaskSyn(string fingerKey,string audioName = "")
    {
        if(!GuideMgr.Instance.IsContainTargetKey(fingerKey))
        {
            Exit();
            return;
        }
        Global.camera.locked = true;
        PlayAudio(audioName);
        UIGuide.Instance.ShowFingerSyn(fingerKey);
    }

    /// <summary>
    /// Shows no mask. The wait goes through WaitForClickOutMask, which handles some keys through
    /// events instead of button clicks.
    /// </summary>
    protected IEnumerator ShowFingerOutMask(string fingerKey,string audioName = "" , int dialogId = 0)
    {
        locked = false;

        if (!GuideMgr.Instance.IsContainTargetKey(fingerKey))
        {
            Exit();
            yield break;
        }

        Global.camera.locked = true;
        if (dialogId > 0)
            ShowDialog(dialogId);
        PlayAudio(audioName);
        UIGuide.Instance.ShowFinger(fingerKey);

        locked = false;
        yield return WaitForClickOutMask(fingerKey);

        Global.camera.locked = false;
        UIGuide.Instance.HideDialog();
        locked = false;
    }

    public IEnumerator ShowFinger(string fingerKey, string maskKey, string audioName = "" , int dialogId = 0)
    {
        locked = true;
        if(!GuideMgr.Instance.IsContainTargetKey(fingerKey))
        {
            Exit();
            yield break;
        }

        Global.camera.locked = true;
        GuideMgr.Instance.WheelButtonEnabled = false;
        if (dialogId > 0)
            ShowDialog(dialogId);
        // An empty maskKey gives a full-screen mask instead of one keyed to a target.
        if (!string.IsNullOrEmpty(maskKey))
            UIGuide.Instance.ShowMaskBykey(true, maskKey);
        else
            UIGuide.Instance.ShowMask(true);

        UIGuide.Instance.ShowFinger(fingerKey);

        locked = false;
        PlayAudio(audioName);

        yield return WaitForClick(fingerKey);

        Global.camera.locked = false;
        UIGuide.Instance.HideMask(true);
        UIGuide.Instance.HideDialog();
        locked = false;

    }

    /// <summary>
    /// The mask is keyed to the finger key itself, and the mask is hidden with false at the end,
    /// unlike ShowFinger.
    /// </summary>
    protected IEnumerator ShowFingerWithMask(string fingerKey, string audioName = "" , int dialogId = 0)
    {
        locked = true;

        if (!GuideMgr.Instance.IsContainTargetKey(fingerKey))
        {
            Exit();
            yield break;
        }

        if(UIGuide.Instance == null)
        {
            Exit();
            yield break;
        }

        Global.camera.locked = true;
        GuideMgr.Instance.WheelButtonEnabled = false;
        if (dialogId > 0)
            ShowDialog(dialogId);

        if (!string.IsNullOrEmpty(fingerKey))
            UIGuide.Instance.ShowMaskBykey(true, fingerKey);
        else
            UIGuide.Instance.ShowMask(true);

        UIGuide.Instance.ShowFinger(fingerKey);

        locked = false;
        PlayAudio(audioName);
        yield return WaitForClick(fingerKey);

        Global.camera.locked = false;
        UIGuide.Instance.HideMask(false);
        UIGuide.Instance.HideDialog();

    }

    public void ShowTopMask(string key)
    {
        if(UIGuide.Instance != null)
        {
            UIGuide.Instance.ShowTopMask(key);
        }
    }

    public void HideTopMask()
    {
        if (UIGuide.Instance != null)
        {
            UIGuide.Instance.HideTopMask();
        }
    }
    
    public void ShowMask(string key)
    {
        if (UIGuide.Instance != null)
        {
            UIGuide.Instance.ShowMaskBykey(false,key);
        }
    }

    public void HideMask()
    {
        if (UIGuide.Instance != null)
        {
            UIGuide.Instance.HideMask(false);
        }
    }

    /// <summary>
    /// A left swipe waits for CameraStatus.ToIsland and a right swipe for ToPlay. The camera stays
    /// unlocked during the wait so the swipe can move it, and is locked again at the end.
    /// </summary>
    public IEnumerator ShowSwipe(bool isLeft,bool isMask = false,string audioName = "",int dialogId = 0)
    {
        GuideMgr.Instance.WheelButtonEnabled = false;
        Global.camera.locked = false;

        if(isMask)
        {
            locked = true;
            UIGuide.Instance.ShowMask(true);
            locked = false;
        }

        PlayAudio(audioName);

        if(dialogId > 0)
        {
            ShowDialog(dialogId);
            // With a dialog, this first holds for up to two seconds. If the camera reaches the
            // status in that time, the later wait returns at once.
            yield return WaitForSwipeDialog(isLeft,dialogId);
        }

        UIGuide.Instance.ShowSwipe(isLeft);

        if(isLeft)
        {
            yield return WaitForCameraStatus(CameraStatus.ToIsland);
        }
        else
        {
            yield return WaitForCameraStatus(CameraStatus.ToPlay);
        }

        UIGuide.Instance.HideMask(false);
        HideSwipe();
        HideDialog();
        Global.camera.locked = true;
        GuideMgr.Instance.WheelButtonEnabled = true;
    }

    /// <summary>
    /// Adds deltaTime each frame and stops when the camera reaches the target status or two seconds
    /// pass. At 60 fps with no swipe, that is about 120 frames; dialogId 0 returns immediately.
    /// </summary>
    IEnumerator WaitForSwipeDialog(bool isLeft = false,int dialogId = 0)
    {
        if(dialogId != 0)
        {
            locked = true;
            float curTime = 0;
            while (true)
            {
                curTime += Time.deltaTime;
                if (isLeft && (Global.camera.status == CameraStatus.ToIsland || curTime >= 2))
                {
                    locked = false;
                    break;
                }
                else if (!isLeft && (Global.camera.status == CameraStatus.ToPlay || curTime >= 2))
                {
                    locked = false;
                    break;
                }
                else
                {
                    yield return 0;
                }
            }
        }
    }

    void HideSwipe()
    {
        UIGuide.Instance.HideSwipe();
    }

    /// <summary>
    /// "AttackSelect" waits until the AttackSelectShow event reads false. "MainMenuFriendBtn" does
    /// the same with MainMenuShow and then exits the whole guide. The three pet or skill keys wait
    /// for any mouse press, with no timeout. Other keys use WaitForClick.
    /// </summary>
    IEnumerator WaitForClickOutMask(string tKey)
    {
        if(tKey == "AttackSelect")
        {
            yield return WaitForGuideEvent(GuideEvent.AttackSelectShow);
            UIGuide.Instance.HideFinger();
            yield break;
        }
      if(tKey == "MainMenuFriendBtn")
        {
            yield return WaitForGuideEvent(GuideEvent.MainMenuShow);
            UIGuide.Instance.HideFinger();
            Exit();
            yield break;
        }
    if(tKey == "PetSecondClose" || tKey == "SelectSharkSkill" || tKey == "PetOctopus")
          {
			yield return WaitForClickTime(0);
			UIGuide.Instance.HideFinger();
			yield break;
		  }
        yield return WaitForClick(tKey);
    }

    /// <summary>
    /// A missing or inactive target hides the hint and returns at once, so callers go on without a
    /// click. With a Button, it waits for onClick; without one, it enables the wheel button and
    /// waits for the next WheelPlaying event.
    /// </summary>
    IEnumerator WaitForClick(string tKey)
    {
        var target = GuideMgr.Instance.GetTarget(tKey);

        if (target == null || !target.transform.gameObject.activeSelf)
        {
            UIGuide.Instance.HideFinger();
            UIGuide.Instance.HideDialog();
            yield break;
        }

        _fingerTarget = target.transform.gameObject;
        // The target's own Button wins; otherwise the first Button found among its children is
        // used.
        _curButton = _fingerTarget.GetComponent<Button>();
        if (_curButton == null)
            _curButton = _fingerTarget.GetComponentInChildren<Button>();

        if (null != _curButton)
        {
            _isClick = false;
            _curButton.onClick.AddListener(OnClickCurButton);

			yield return WaitFingerClickFinish();
			GuideMgr.Instance.WheelButtonEnabled = true;           
        }
        else
        {
            GuideMgr.Instance.WheelButtonEnabled = true;           
            yield return WaitForWheelPlaying();
            UIGuide.Instance.HideFinger();
            UIGuide.Instance.HideDialog();
        }
    }

    /// <summary>
    /// Unsubscribes first so a later click on the same button does not run this again, then hides
    /// the hint and marks the click.
    /// </summary>
    void OnClickCurButton()
    {
        if (_curButton != null)
        {
            _curButton.onClick.RemoveListener(OnClickCurButton);
        }

        HideFinger();
        HideDialog();

        OnClickCallBack(_fingerTarget);
    }

    /// <summary>
    /// Polls once per frame, at end of frame.
    /// </summary>
    IEnumerator WaitFingerClickFinish()
    {
        while (!_isClick)
        {
            yield return new WaitForEndOfFrame();
        }
        yield break;
    }

    /// <summary>
    /// When called from OnClickCurButton the argument is _fingerTarget itself, so the flag is set.
    /// </summary>
    void OnClickCallBack(GameObject go)
    {
        if (go == _fingerTarget)
            _isClick = true;
    }

    protected IEnumerator WaitForAttackStatus(AttackStatus statuts)
    {
        while (true)
        {
            if (GuideMgr.Instance.AttackStatu == statuts)
            {
                break;
            }
            yield return 0;
        }

    }

    protected IEnumerator WaitForStealStatus(StealStatus statuts)
    {
        while (true)
        {
            if (GuideMgr.Instance.StealStatu == statuts)
            {
                break;
            }
            yield return 0;
        }
    }

    protected IEnumerator WaitForCameraStatus(CameraStatus status)
    {
        while (true)
        {
            if (Global.camera.status == status)
            {
                break;
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Ends once the event reads true; compare WaitForGuideEvent, which waits for false.
    /// </summary>
    protected IEnumerator WaitForGuideEventTrue(GuideEvent type)
    {
        while (true)
        {
            if (GuideMgr.Instance.GetEventValue(type))
            {
                break;
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Ends once the event reads false, and returns at once if it already is.
    /// </summary>
    protected IEnumerator WaitForGuideEvent(GuideEvent type)
    {
        while (true)
        {
            if (!GuideMgr.Instance.GetEventValue(type))
            {
                break;
            }
            yield return 0;
        }
    }

	/// <summary>
	/// Keeps locked raised while Wheel.playing is true and until the WheelRotating event clears.
	/// </summary>
	protected IEnumerator WaitForWheelPlayFinish()
    {
        locked = true;
        while (Wheel.playing)
        {
            yield return 0;
        }
        yield return WaitForGuideEvent(GuideEvent.WheelRotating);
        locked = false;
            
    }

    /// <summary>
    /// RemoveEvent consumes the event, so the next wait needs a fresh WheelPlaying.
    /// </summary>
    IEnumerator WaitForWheelPlaying()
    {
        while (true)
        {
            if (GuideMgr.Instance.GetEventValue(GuideEvent.WheelPlaying))
            {
                GuideMgr.Instance.RemoveEvent(GuideEvent.WheelPlaying);
                break;
            }
            yield return 0;
        }
    }

    protected IEnumerator WaitForWinOpen(WinID winId)
    {
        while (true)
        {
			if (UIManager.Instance.GetWinInstance(winId))
            {
                break;
            }
            yield return 0;
        }
    }

    protected IEnumerator WaitForFingerTargetRegister(string fingerKey)
    {
        while (true)
        {
            if (GuideMgr.Instance.GetTarget(fingerKey) != null)
            {
                break;
            }
            yield return 0;
        }
    }

	/// <summary>
	/// locked is held for the whole wait. WaitForSeconds counts scaled game time, so 1.5 means
	/// about 1.5 seconds at normal time scale.
	/// </summary>
	protected IEnumerator WaitForTime(float time)
    {
        locked = true;
        yield return new WaitForSeconds(time);
        locked = false;
    }

	/// <summary>
	/// With time 0, only a mouse press ends the wait. With time 2, it ends on the first press or
	/// once the summed deltaTime reaches 2.
	/// </summary>
	protected IEnumerator WaitForClickTime(float time = 0)
	{
		float curTime = 0;
		while(true)
		{
			curTime += Time.deltaTime;
			if(Input.GetMouseButtonDown(0) || (curTime >= time && time != 0))
				break;
			else
				yield return 0;
		}
	}

	/// <summary>
	/// Waits for Global.busy and camera focusing to clear. If the camera is not in Play, it then
	/// runs a masked right swipe, which waits for ToPlay.
	/// </summary>
	protected IEnumerator WaitForCanAtiveGuide()
	{
		locked = false;
		while (Global.busy)
		{
			yield return 0;
		}

		while (Global.camera.focusing)
		{
			yield return 0;
		}

		if (Global.camera.status != CameraStatus.Play)
		{
			yield return ShowSwipe(false,true);
		}
	}

    /// <summary>
    /// Every guide sound goes through here with the same 0.3f argument.
    /// </summary>
    protected void PlayAudio(string name)
    {
        GuideAudioPlayer.Instance.PlayAudio(name, 0.3f);
    }

	public virtual void Update() { }

	/// <summary>
	/// Raises the same three switches as LockAll.
	/// </summary>
	void LockClick(bool isLockCamera = true)
	{
		locked = true;
		GuideMgr.Instance.WheelButtonEnabled = false;
		Global.camera.locked = true;
    }

    void LockAll()
    {
        locked = true;
        GuideMgr.Instance.WheelButtonEnabled = false;
        Global.camera.locked = true;
    }

    /// <summary>
    /// Clears all three switches, whatever state callers left them in.
    /// </summary>
    void UnlockAll()
    {
        locked = false;
        GuideMgr.Instance.WheelButtonEnabled = true;
        Global.camera.locked = false;
    }
}
