/*
 * Runs a scripted tutorial for the super wheel on a prefab instance that is loaded once and kept
 * in static fields. The static Init loads the prefab asynchronously, instantiates it into Instance
 * and then runs a callback, either the short ClickBtnGuide hint or, presumably from outside, the
 * multi-step Show sequence. Show alternates timed text steps driven by the ShowText coroutine with
 * waits on the wheel's playing state and on energy or camera changes. The shared flags isCoroutine
 * and canClick link the text timer to the step loops, and canClick also drives Global.locked.
 * Finishing or destroying the object clears the statics and unloads the request.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class SuperWheelGuide:MonoBehaviour {
    public GameObject textGuide;
    public Text text;
    public GuideClick click;
    public GameObject nextBtn;
    public GuideMask mask;
    public RectTransform wheelBtnRect;
    public RectTransform btnRect;

    public static bool IsGuiding;

    bool isCoroutine;
    public static SuperWheelGuide Instance;
    static GameAssetRequest request;
    bool mCanClick;
    static int lastEnergy;
    bool _playWheelSuccess;

    /// <summary>
    /// Setting this flag also writes Global.locked, so while it is false input is locked globally.
    /// Reading it is true only when the flag is set and nothing else holds the lock.
    /// </summary>
    bool canClick
    {
        get
        {
            return mCanClick && !Global.locked;
        }
        set
        {
            mCanClick = value;
            Global.locked = !value;
        }
    }

    public static void StartGuide(){
        SuperWheelGuideData.Instance = new SuperWheelGuideData();
        CoroutineProxy.Start(SuperWheelGuideData.Instance.RequestGuide());
    }

    /// <summary>
    /// Fires only on the change into full energy. For example, with lastEnergy 3 and max 5, a full
    /// wheel stores 5 and starts the hint. Later calls while still full stop at the maxEnergy
    /// check.
    /// </summary>
    public static void GuideClick(){
		if (!Global.wheelData.superWheelData.FullEnergy){ lastEnergy = Global.wheelData.superWheelData.currentEnergy; return;}
		if (lastEnergy == Global.wheelData.superWheelData.maxEnergy) { return;}
		lastEnergy = Global.wheelData.superWheelData.currentEnergy;
		if (SuperWheelDataBase.NeedGuideClick && !IsGuiding)
        {
			CoroutineProxy.Start (Init (ClickBtnGuide));
		}
	}

    static void ClickBtnGuide(){
        CoroutineProxy.Start(Instance.ClickBtnShow());
	}

	IEnumerator ClickBtnShow()
    {
        click.gameObject.SetActive(true);
        // Points at btnRect and lets the energy or camera wait decide when the hint ends.
        click.Show(new GuideClickTarget(btnRect, 1.5f, Vector3.up * 0.4f), 0.5f);
        yield return WaitForClickBtn();
        Destroy(gameObject);
    }

    /// <summary>
    /// The request is static, so the prefab loads once per Instance lifetime. OnDestroy resets it
    /// to null, which makes the next call reload the prefab. Errors are only logged, and
    /// instantiation is still attempted afterwards.
    /// </summary>
    public static IEnumerator Init(UnityAction onLoadFinish = null){
		if(request == null){
            request = GameAssets.LoadAsync<GameObject>("Guide/SuperWheelGuide");
			yield return Utils.KeepLocked(request);
		}
		if (Instance == null){
			if(request == null){
				Debug.LogError("Request is null");
			}
            if(request != null && request.asset == null)
            {
                Debug.LogError("Asset is null");
            }
			Instance = (Instantiate(request.asset as GameObject)).GetComponent<SuperWheelGuide>();
		}

		if(onLoadFinish != null){
			onLoadFinish();
		}
	}

	void Awake()
    {
		mask.gameObject.SetActive(false);
	}

	IEnumerator PlayShowAni()
    {
        yield return new WaitForSeconds(2f);
        AudioPlayer.Play("SuperWheel_Guide_FillPower.mp3");
        EventCenter.Invoke("RefreshWheelPower");
	}
	
	public IEnumerator Show()
	{
        // Until OnFinish runs, camera, swipe and wheel button input stay blocked, except where a
        // later step re-enables the wheel button.
        IsGuiding = true;

		Global.camera.locked = true;
		UIMenu.instance.EnableSwipe (false);
		GuideMgr.Instance.WheelButtonEnabled = false;
		StartCoroutine(PlayShowAni());
		// String-based StartCoroutine runs ShowText up to its first yield, which sets isCoroutine
		// true before the loop below checks it.
		StartCoroutine("ShowText",1);
        mask.Show(new GuideMaskTarget(btnRect, Vector2.one * 1.5f), true);
        // The loop ends on a click once the next button has appeared (after 3 s), or when ShowText
        // finishes on its own at 5 s.
        while (isCoroutine){
			if(Input.GetMouseButtonDown(0) && canClick){
				break;
			}
			yield return null;
		}
		// A click interrupted ShowText, so its cleanup is done here instead.
		if(isCoroutine){
			StopCoroutine ("ShowText");
			textGuide.gameObject.SetActive(false);
			nextBtn.gameObject.SetActive(false);
			nextBtn.transform.SetParent (transform, false);
		}
		isCoroutine = false;
        mask.Hide(true);
        yield return null;

		StartCoroutine("ShowText",2);
        mask.Show(new GuideMaskTarget(btnRect, Vector2.one * 1.5f), true);
        while (isCoroutine){
			if(Input.GetMouseButtonDown(0) && canClick){
				break;
			}
			yield return null;
	
		}
		if(isCoroutine){
			StopCoroutine ("ShowText");
			textGuide.gameObject.SetActive(false);
			nextBtn.gameObject.SetActive(false);
			nextBtn.transform.SetParent (transform, false);
		}
		isCoroutine = false;
        mask.Hide(true);
        yield return null;

		//step3
		AudioPlayer.Play("SuperWheel_Guide_3.mp3");
		GuideMgr.Instance.WheelButtonEnabled = true;
		click.gameObject.SetActive (true);
        mask.Show(new GuideMaskTarget(wheelBtnRect, Vector2.one * 1.5f), true);
        click.Show(new GuideClickTarget(wheelBtnRect, 1.5f, Vector3.up * 0.4f), 0.5f);
        // Waits until the wheel starts playing, then until it stops, recording whether
        // "SpinTheWheel" fired in between.
        yield return WaitForClickWheel();
        mask.Hide(true);

        yield return WaitForWheelPlaying();
        if (_playWheelSuccess)
        {
            GuideMgr.Instance.WheelButtonEnabled = false;
        } else
        {
            // If no spin was confirmed, the guide ends early and skips the remaining steps.
            OnFinish();
            yield break;
        }
        mask.Show(new GuideMaskTarget(btnRect, Vector2.one * 1.5f), true);
        StartCoroutine("ShowText",3);
        while (isCoroutine)
        {
            if (Input.GetMouseButtonDown(0) && canClick)
            {
                break;
            }
            yield return null;
        }
        if (isCoroutine)
        {
            StopCoroutine("ShowText");
            textGuide.gameObject.SetActive(false);
            nextBtn.gameObject.SetActive(false);
            nextBtn.transform.SetParent(transform, false);
        }
        isCoroutine = false;
        mask.Hide(true);
        yield return null;

        //step5
        AudioPlayer.Play("SuperWheel_Guide_5.mp3");
        click.gameObject.SetActive(true);
        mask.Show(new GuideMaskTarget(btnRect, Vector2.one * 1.5f), true);
        click.Show(new GuideClickTarget(btnRect, 1.5f, Vector3.up * 0.4f), 0.5f);
        yield return WaitForClickBtn();
        mask.Hide(true);
		OnFinish ();
	}
	
    void OnFinish()
    {
        Global.camera.locked = false;
        UIMenu.instance.EnableSwipe(true);
        GuideMgr.Instance.WheelButtonEnabled = true;
        MonoSingleton<FucUnlockMgr>.Instance.NextUnlockGuide();
        IsGuiding = false;
        // Destroying the object triggers OnDestroy, which also clears Instance and unloads the
        // request.
        Destroy(gameObject);
    }
    IEnumerator WaitForClickWheel()
    {
        while (true)
        {
            if (Wheel.playing)
            {
                click.Hide();
                break;
            }
            yield return null;
        }
    }

    void OnRequestPlaySuccess(object parms)
    {
        _playWheelSuccess = true;
    }

    /// <summary>
    /// The listener is only registered while the wheel plays, so a spin event outside this window
    /// does not set the flag.
    /// </summary>
    IEnumerator WaitForWheelPlaying()
    {


        _playWheelSuccess = false;
        EventCenter.AddListener("SpinTheWheel", OnRequestPlaySuccess);

        while (true)
        {
            if (!Wheel.playing)
            {
                break;
            }
            yield return null;
        }

        EventCenter.RemoveListener("SpinTheWheel", OnRequestPlaySuccess);
    }

    IEnumerator WaitForClickBtn()
    {
        
        while (true)
        {
            // Ends once energy is spent, the camera leaves Play status or the game is busy.
            if (Global.wheelData.superWheelData.currentEnergy == 0 || Global.camera.status != CameraStatus.Play || Global.busy)
            {
                break;
            }
            yield return null;
        }
        click.Hide();
    }
    IEnumerator ShowText(int step){
		// Locks input and blocks clicks for the first 3 s, so the text cannot be skipped at once.
		canClick = false;
		isCoroutine = true;

        text.text = Language.GetText("Guide.SuperWheel.step" + step);

        if (step == 1){
			PlayAudio("SuperWheel_Guide_1.mp3");
		}
		
		if (step == 2){
			PlayAudio("SuperWheel_Guide_2.mp3");
		}
		
		if (step == 3){
			// Text step 3 plays the step-4 audio, because the wheel-click step in Show already
			// used the step-3 clip.
			PlayAudio("SuperWheel_Guide_4.mp3");
		}
		textGuide.gameObject.SetActive (true);

		yield return new WaitForSeconds(3f);
		// The next button is moved under textGuide while shown and returned to this object
		// whenever the text hides.
		nextBtn.transform.SetParent (textGuide.transform, false);
		nextBtn.gameObject.SetActive (true);
		canClick = true;

		yield return new WaitForSeconds(2f);
		textGuide.gameObject.SetActive (false);
		nextBtn.transform.SetParent (transform, false);
		nextBtn.gameObject.SetActive (false);
		isCoroutine = false;
	}

    void PlayAudio(string audioName)
    {

        GuideAudioPlayer.Instance.PlayAudio(audioName, 0f);

    }

	void OnDestroy(){
        IsGuiding = false;
        Instance = null;
        // request may be null here if the object is destroyed twice without a new Init.
        request.Unload();
        request = null;
    }
}
