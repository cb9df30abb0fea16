/*
 * Shows a short popup naming the current bet multiple and forces the multiple back to 1 in certain
 * camera or game states. A single instance is loaded by the Initialize coroutine and exposed
 * through instance, which logs an error if read before loading finishes. Resets are done by
 * broadcasting "WheelMultipleChange" with 1, so MultipleChange receives them too, but its own
 * popup is suppressed in the states that trigger them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/**
 * 玩家下注档位提示
 */
public class UIBet : MonoBehaviour {

    [SerializeField]
    private Popup textPop;

    [SerializeField]
    private Text multipleText;

    private static UIBet mInstance;
    public static UIBet instance
    {
        get
        {
            if (mInstance == null)
            {
                Debug.LogError("UIBet 还没初始化");
            }
            return mInstance;
        }
    }

    /// <summary>
    /// 读取资源，初始化
    /// </summary>
    /// <returns></returns>
    public static IEnumerator Initialize()
    {
        if (mInstance == null)
        {
            var uiRequest = GameAssets.LoadAsync<GameObject>("Bet/UI_Bet");
            yield return uiRequest;
            // The component is searched in the children because the prefab root need not carry it.
            mInstance = Object.Instantiate(uiRequest.asset as GameObject).GetComponentInChildren<UIBet>();
        }
    }

    void Awake()
    {
        // Clears the popup's own sounds; MultipleChange plays the bet sounds itself.
        textPop.isPopup = false;
        textPop.showAudioName = string.Empty;
        textPop.hideAudioName = string.Empty;

        EventCenter.AddListener("CameraStatus", OnCameraChange);
        EventCenter.AddListener("WheelBetMultipleReset", ResetMultiple);
        EventCenter.AddListener("WheelMultipleChange", MultipleChange);
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("CameraStatus", OnCameraChange);
        EventCenter.RemoveListener("WheelBetMultipleReset", ResetMultiple);
        EventCenter.RemoveListener("WheelMultipleChange", MultipleChange);
    }

    private void OnCameraChange(object parms = null)
    {
        // Leaving the play view for any of these screens drops the bet back to 1 without a
        // message.
        if (Global.camera.status == CameraStatus.Map || Global.camera.status == CameraStatus.Seabed || Global.camera.status == CameraStatus.UiScene || Global.camera.status == CameraStatus.NewIsland)
        {
            ResetMultiple(null);
        }
    }

    private void ResetMultiple(object _showText = null) {
        if (BetData.Multiple == 1)
            return;
        EventCenter.Invoke("WheelMultipleChange", 1);
        // A string argument is a text key for a popup shown after the reset.
        if(_showText != null)
            StartCoroutine(textPopupShow((string)_showText));
    }

    private void Update()
    {
        // Checked every frame so the multiple returns to 1 as soon as any reset condition holds.
        if (OnResetCase && BetData.Multiple != 1)
        {
            ResetMultiple();
        }
    }

    private bool OnResetCase
    {
        get
        {
            return UIPet.active || Wheel.OnSuperWheel || Global.camera.status == CameraStatus.Sky;
        }
    }

    private void OnEnable()
    {
        textPop.gameObject.SetActive(false);
    }

    Coroutine coroutine;
    private void MultipleChange(object parms)
    {
        if (Wheel.playing)
            return;
        if (BetGuide.guide == null && !OnResetCase && Global.camera.status == CameraStatus.Play)
        {
            // Restarts the popup so rapid changes show only the latest multiple.
            if (coroutine != null)
                StopCoroutine(coroutine);
            coroutine = StartCoroutine(textPopupShow());
            AudioPlayer.Play("Bet_ChangeMultiple.mp3");
            AudioPlayer.Play("Bet_WheelChange.mp3");
        }
    }

    IEnumerator textPopupShow(string key = "")
    {
        if (key != string.Empty)
        {
            // A supplied key is formatted with 1, the multiple just reset to; otherwise the
            // current multiple fills the tip.
            multipleText.text = string.Format(Language.GetText(key), 1);
        }
        else
        {
            multipleText.text = string.Format(Language.GetText("Wheel.bet.tip"), BetData.Multiple);
        }
        // Kills running tweens on the popup first so the show starts from a clean state, then
        // waits one frame.
        DOTween.Kill(textPop.transform, false);
        yield return null;
        yield return textPop.Show();
        yield return new WaitForSeconds(1);
        yield return textPop.Hide();
    }
}
