/*
 * Drives the super wheel's effect objects, sounds, background volume and energy counter in
 * response to events from EventCenter. Awake hides every effect group and the main canvas, then
 * subscribes four handlers, and OnDestroy removes the same four. When the normal wheel's Hide
 * status arrives, input is locked and a show-effect prefab for the current wheel type is loaded
 * under showEffect. The super wheel's ShowFinish status unlocks input, and RotateFinish destroys
 * that instance and unloads its request. The looping sound is created once, its id kept in
 * Audio_loop_Id, and is then paused or resumed by id.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class SuperWheelEffect : MonoBehaviour
{
    public GameObject loopEffect;
    public GameObject showEffect;
    public GameObject[] showEffect_List;
    public GameObject[] hideEffect_List;
    public GameObject[] rotateEffect_List;
    public GameObject[] prizeEffect_List;
    public GameObject numberEffect;
    public WheelRotate wheelRotate;
    public Text remainCount;
    public CanvasGroup canvasGroup;
    public Text Text_addEnergy;
    public WheelDynamicTexts wheelTexts;

    GameAssetRequest request_ShowEffect;

    [SerializeField]
    private CanvasGroup    textCanvas  = null;

    /// <summary>
    /// Zero means no loop sound has been created yet, which is how LoopAudio_Switch chooses between
    /// Play and UnPause.
    /// </summary>
    private int Audio_loop_Id = 0;
    private int playAudioTimes = 0;
    /// <summary>
    /// This is the last remaining count shown. Zero counts as nothing shown yet, so the first
    /// update does not flash numberEffect.
    /// </summary>
    private int mCount = 0;

    private void Awake()
    {
        // The text canvas starts invisible and is given alpha 1 on the HideImmediate and Show
        // statuses.
        textCanvasAlpha(0);
        if (Text_addEnergy != null)
        {
            Wheel.Instance.wheelEffect.Text_addEnergySuperWheel = Text_addEnergy;
        }
        ShowEffectActive(false);
        loopEffect.SetActive(false);
        HideEffectActive(false);
        PrizeEffectActive(false);
        RotateEffectActive(false);
        numberEffect.SetActive(false);
        canvasGroup.alpha = 0;
        canvasGroup.gameObject.SetActive(false);

        if (wheelTexts != null)
        {
            // Fills the wheel's dynamic texts from the configured item list before any event can
            // arrive.
            wheelTexts.Init(Global.wheelData.config.GetItems());
        }
        
        EventCenter.AddListener("WheelAniStatusChangeForSuperWheel", ChangeEffect_OnWheelAni);
        EventCenter.AddListener("SuperWheelAniStatusChange", ChangeEffect_OnSuperWheelAni);
        EventCenter.AddListener("SuperWheelEnergyChange", WheelEnergyUpdate);
        EventCenter.AddListener("CameraStatus", OnCameraStatusChange);
    }

    void OnEnable()
    {
        // Redisplays the stored remaining spin count on each enable. The first call sees mCount at
        // 0, so it sets the text without the number flash.
        WheelEnergyUpdate(Global.wheelData.superWheelData.remainSpinCount);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("WheelAniStatusChangeForSuperWheel", ChangeEffect_OnWheelAni);
        EventCenter.RemoveListener("SuperWheelAniStatusChange", ChangeEffect_OnSuperWheelAni);
        EventCenter.RemoveListener("SuperWheelEnergyChange", WheelEnergyUpdate);
        EventCenter.RemoveListener("CameraStatus", OnCameraStatusChange);
    }

    void OnCameraStatusChange(object status)
    {
        // The payload is unboxed as int and then cast to the enum, so senders must pass an
        // int-typed value.
        var cameraStatus = (CameraStatus)(int)status;
        
        // The loop effect and loop sound run only while the camera status is Play; every other
        // status turns both off.
        loopEffect.SetActive(cameraStatus == CameraStatus.Play);
        LoopAudio_Switch(cameraStatus == CameraStatus.Play);
    }

    void LoopAudio_Switch(bool play)
    {
        if (play)
        {
            // The first play creates a looping clip whose name includes the wheel type. Later
            // calls resume that same id instead of starting a new sound.
            if (Audio_loop_Id == 0)
            {
                AudioParms parms = new AudioParms("Superwheel_"+ Global.wheelData.superWheelData.wheelType +"_loop.mp3");
                parms.loop = true;

                Audio_loop_Id = AudioPlayer.Instance.Play(parms);
            }
            else
            {
                AudioPlayer.Instance.UnPause(Audio_loop_Id);
            }            
        }
        else
        {
            // If no loop sound was ever started, there is nothing to pause.
            if (Audio_loop_Id == 0) return;

            AudioPlayer.Instance.Pause(Audio_loop_Id);
        }
    }

    void ChangeEffect_OnWheelAni(object type)
    {
        var status = (WheelAnimator.WheelAniTypeForSuperWheel)(int)type;
        switch (status)
        {
            case WheelAnimator.WheelAniTypeForSuperWheel.Hide:
                BackgroundMusicChange(false);

                // Input stays locked from here until the super wheel reports ShowFinish.
                Global.locked = true;
                CoroutineProxy.Start(LoadShowEffect());
                break;
            case WheelAnimator.WheelAniTypeForSuperWheel.HideUI:
                AudioPlayer.Play("Superwheel_on_normalwheelhide.mp3");
                break;
            case WheelAnimator.WheelAniTypeForSuperWheel.HideImmediate:
                // This path skips the load-and-show sequence: the show effects are turned off,
                // while the texts, loop effect, loop sound and canvas are shown at once.
                textCanvasAlpha(1);
                ShowEffectActive(false);
                loopEffect.SetActive(true);
                LoopAudio_Switch(true);
                canvasGroup.gameObject.SetActive(true);
                canvasGroup.DOFade(1, 0.3f);
                break;
            case WheelAnimator.WheelAniTypeForSuperWheel.Show:
                AudioPlayer.Play("Superwheel_on_normalwheelshow.mp3");
                BackgroundMusicChange(true);
                break;
        }
    }

    void ChangeEffect_OnSuperWheelAni(object type)
    {
        var status = (SuperWheelAniController.SuperWheelAniStatus)(int)type;
        switch (status)
        {
            case SuperWheelAniController.SuperWheelAniStatus.Show:
                ShowEffectActive(true);
                loopEffect.SetActive(true);
                HideEffectActive(false);

                CountPlayWordAudio();
                AudioPlayer.Play("Superwheel_" + Global.wheelData.superWheelData.wheelType + "_show_effect.mp3");
                textCanvasAlpha(1);
                break;
            case SuperWheelAniController.SuperWheelAniStatus.HideEvnt:
                BackgroundMusicChange(false);

                ShowEffectActive(false);
                loopEffect.SetActive(false);
                HideEffectActive(true);
                AudioPlayer.Instance.Stop(Audio_loop_Id);
                AudioPlayer.Play("Superwheel_" + Global.wheelData.superWheelData.wheelType + "_hide.mp3");
                canvasGroup.DOFade(0, 0.3f);
                break;
            case SuperWheelAniController.SuperWheelAniStatus.Rotate:
                RotateEffectActive(true);
                break;
            case SuperWheelAniController.SuperWheelAniStatus.ShowFinish:
                Global.locked = false;
                BackgroundMusicChange(true);
                AudioPlayer.Play("Superwheel_on_showfinish.mp3");
                LoopAudio_Switch(true);

                canvasGroup.gameObject.SetActive(true);
                canvasGroup.DOFade(1, 0.3f);
                break;
            case SuperWheelAniController.SuperWheelAniStatus.RotateFinish:
                UnloadShowEffectAsset();
                RotateEffectActive(false);
                // Deactivating before activating restarts the prize effects even if they were
                // still active from an earlier spin.
                PrizeEffectActive(false);
                PrizeEffectActive(true);
                AudioPlayer.Play("Superwheel_" + Global.wheelData.superWheelData.wheelType + "_rotateFinish.mp3");
                break;
        }
    }

    //第前3次播放说话音效
    void CountPlayWordAudio()
    {
        // The play count is kept in PlayerPrefs, so it survives restarts, and a missing key reads
        // as 0. Stored values 0, 1 and 2 each play the clip and increment the count; once 3 is
        // stored, the method returns early.
        playAudioTimes = PlayerPrefs.GetInt("superWheelAudioPlayTimes");

        if (playAudioTimes >= 3) return;

        PlayerPrefs.SetInt("superWheelAudioPlayTimes", ++playAudioTimes);

        AudioPlayer.Play("Superwheel_" + Global.wheelData.superWheelData.wheelType + "_show_word.mp3");
    }

    private void textCanvasAlpha(float alpha)
    {
        if (textCanvas == null)
        {
            return;
        }
        textCanvas.alpha = alpha;
    }

    void BackgroundMusicChange(bool add)
    {
        // With add false and Settings.sound 0.5, the start value is 0.5 and the tween goes to 0.2
        // over one second. With add true, it starts at 0.2 and goes to 0.5.
        float volume = add ? 1f : 0.4f;

        // The start value is written to mBackgroundLoud_Superwheel, while the tween below reads
        // and writes backgroundLoud_Superwheel.
        Wheel.Instance.mBackgroundLoud_Superwheel = Settings.sound * (add ? 0.4f : 1f);
        DOTween.To(
            () => Wheel.Instance.backgroundLoud_Superwheel,
            x => Wheel.Instance.backgroundLoud_Superwheel = x,
            Settings.sound * volume,
            1f
        );
    }

    /// <summary>
    /// Each of these helpers switches every object in one array, and an empty array does nothing.
    /// </summary>
    void ShowEffectActive(bool active)
    {
        for (int i = 0; i < showEffect_List.Length; i++)
        {
            showEffect_List[i].SetActive(active);
        }
    }

    void PrizeEffectActive(bool active)
    {
        for (int i = 0; i < prizeEffect_List.Length; i++)
        {
            prizeEffect_List[i].SetActive(active);
        }
    }

    void RotateEffectActive(bool active)
    {
        for (int i = 0; i < rotateEffect_List.Length; i++)
        {
            rotateEffect_List[i].SetActive(active);
        }
    }

    void HideEffectActive(bool active)
    {
        for (int i = 0; i < hideEffect_List.Length; i++)
        {
            hideEffect_List[i].SetActive(active);
        }
    }

    IEnumerator LoadShowEffect()
    {
        // The request is kept in a field so that UnloadShowEffectAsset can release it later.
        request_ShowEffect = GameAssets.LoadAsync<GameObject>("SuperWheel/Super_" + Global.wheelData.superWheelData.wheelType + "/ShowEffect");
        yield return request_ShowEffect;

        var obj = Instantiate(request_ShowEffect.asset as GameObject);
        // Passing false keeps the prefab's local position, rotation and scale relative to
        // showEffect.
        obj.transform.SetParent(showEffect.transform, false);
        obj.SetActive(true);
    }

    void WheelEnergyUpdate(object count)
    {
        // Flashes numberEffect only when the count changes from a nonzero value. Going from 0 to 5
        // just sets the text, while going from 5 to 4 restarts the effect.
        if (mCount != (int)count && mCount != 0)
        {
            numberEffect.SetActive(false);
            numberEffect.SetActive(true);
        }

        mCount = (int)count;

        remainCount.text = mCount.ToString();
    }

    void UnloadShowEffectAsset()
    {
        // With no children, nothing was instantiated, so the request is left alone.
        if (showEffect.transform.childCount == 0) return;

        for (int i = 0; i < showEffect.transform.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount and the indices stay
            // stable throughout this loop.
            Destroy(showEffect.transform.GetChild(i).gameObject);
        }

        request_ShowEffect.Unload();
    }
}
