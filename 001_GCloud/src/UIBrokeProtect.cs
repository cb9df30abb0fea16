/*
 * Shows a one-time reward popup when the server data passed to Init has a non-empty "collapse"
 * object. Init loads and instantiates the prefab once; the instance then waits for the camera to
 * reach the island and for Global.busy to clear before playing its Spine sequence: appear, idle
 * with a speech bubble, then throw. While the sequence plays, Request(false) fetches the reward in
 * the background. When the throw ends, the cached reply is displayed, or a second visible request
 * is made if no successful reply was stored. Global.buildButtonVisible stays false from Play until
 * the reward display completes or the visible request fails.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using LitJson;
using Spine;
using Spine.Unity;

public class UIBrokeProtect : MonoBehaviour
{

    #region static
    /// <summary>
    /// Set once the prefab is instantiated; Initialize skips loading while it is non-null.
    /// </summary>
    static UIBrokeProtect _broke;
    static GameAssetRequest _request;
    /// <summary>
    /// Holds the first successful reply from Request; while it is null, SpineRengFinish requests
    /// again.
    /// </summary>
    JsonData result;

    public UIBrokeProtect()
    {
    }

    public static void Init(JsonData json)
    {
        JsonData rewardJson = JsonUtils.GetJson(json, "collapse");

        // A missing or empty "collapse" object means nothing is loaded and no popup appears.
        if (rewardJson == null || rewardJson.Keys.Count <= 0)
        {
            return;
        }
        CoroutineProxy.Start(Initialize());
    }

    static System.Collections.IEnumerator Initialize()
    {
        if (_broke == null)
        {
            _request = GameAssets.LoadAsync<GameObject>("BrokeProtect/UI_BrokeProtect");
            yield return _request;
            _broke = GameObject.Instantiate(_request.asset as GameObject).GetComponent<UIBrokeProtect>();
        }
    }
    #endregion

    /// <summary>
    /// Kept so that leaving the island can cancel a pending Wait4Show, and re-entering restarts it
    /// instead of running two.
    /// </summary>
    Coroutine _showCoroutine;

    [SerializeField] Popup popUp;
    [SerializeField] SkeletonGraphic spine;
    [SerializeField] RectTransform talk;
    [SerializeField] GameObject arrow;

    /// <summary>
    /// Everything stays hidden until Play; the camera listener added here is removed in Wait4Show,
    /// so the sequence plays at most once per instance.
    /// </summary>
    void Awake()
    {
        spine.gameObject.SetActive(false);
        talk.gameObject.SetActive(false);
        arrow.SetActive(false);

        EventCenter.AddListener("CameraStatus", OnCameraMove);
    }

    void OnCameraMove(object obj)
    {
        if (Global.camera.status != CameraStatus.Island)
        {
            if (_showCoroutine != null)
            {
                CoroutineProxy.Stop(_showCoroutine);
                _showCoroutine = null;
            }
        }
        else
        {
            if (_showCoroutine != null)
            {
                CoroutineProxy.Stop(_showCoroutine);
            }
            // A run already in progress is stopped first, so only one wait is ever pending.
            _showCoroutine = CoroutineProxy.Start(Wait4Show());
        }
    }

    System.Collections.IEnumerator Wait4Show()
    {
        WaitForEndOfFrame delay = new WaitForEndOfFrame();
        // Waits frame by frame until Global.busy is cleared.
        while (Global.busy)
        {
            yield return delay;
        }
        // Removed before Play so that later camera changes can no longer cancel or restart the
        // sequence.
        EventCenter.RemoveListener("CameraStatus", OnCameraMove);
        Play();
    }

    void Play()
    {
        CoroutineProxy.Start(popUp.Show());
        Global.buildButtonVisible = false;

        // Silent request: it shows no loading indicator or error and only stores a successful
        // reply in result.
        Request(false);

        spine.gameObject.SetActive(true);
        spine.ChangeAnimation("chuxian", false, 1);
        AudioPlayer.Play("BrokenProtect.mp3");
        // The handler unsubscribes itself first, so completions of the looping "daiji" animation
        // do not fire it again.
        spine.AnimationState.Complete += ChuxianComplete;
    }
    void ChuxianComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        spine.AnimationState.Complete -= ChuxianComplete;
        spine.ChangeAnimation("daiji", true, 1);
        talk.gameObject.SetActive(true);
        talk.localScale = Vector3.zero;
        talk.DOScale(1, 0.4f).SetEase(Ease.OutBack);
        StartCoroutine(Wait4Operation());
    }
    System.Collections.IEnumerator Wait4Operation()
    {
        yield return new WaitForSeconds(1.5f);
        arrow.SetActive(true);

        // Up to 4 seconds or until a left click; dur is only reduced after the click check, so a
        // click on the first frame ends the wait at once.
        float dur = 4;
        while (dur > 0)
        {
            yield return null;
            if (Input.GetMouseButtonDown(0))
            {
                break;
            }
            dur -= Time.deltaTime;
        }

        talk.DOScale(0, 0.4f).SetEase(Ease.InBack).OnComplete(delegate ()
        {
            talk.gameObject.SetActive(false);
        });

        spine.ChangeAnimation("reng", false, 1);
        // SpineRengFinish runs once "reng" completes and hands over to the reward display.
        spine.AnimationState.Complete += SpineRengFinish;
    }

    void Request(bool showResultImmediately)
    {
        if (showResultImmediately)
        {
            Global.loadingActive = true;
        }
        
        // A nonzero return code leaves result null; only the visible request reports the bad
        // network and restores the build button.
        HTTP.Submit("collspase/init", null, (json) => {
            if (showResultImmediately)
            {
                Global.loadingActive = false;
            }
            if (JsonUtils.GetRequestRet(json) != 0)
            {
                if (showResultImmediately)
                {
                    NetUtils.BadNetwork();
                    Global.buildButtonVisible = true;
                }

                return;
            }

            if (showResultImmediately)
            {
                // Visible path: the reward box appears straight away, and its completion brings
                // the build button back.
                MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForTotalValue(json).MultipleWithBox(string.Empty, "box3").SetCompleteCallback(delegate () {
                    Global.buildButtonVisible = true;
                }).Display();
            }
            result = json;
        });
    }

    void SpineRengFinish(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        spine.AnimationState.Complete -= SpineRengFinish;
        CoroutineProxy.Start(popUp.Hide());
        // A reply stored by the silent request is reused; otherwise Request(true) shows loading
        // and then the reward or an error.
        if (result != null)
        {
            MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForTotalValue(result).MultipleWithBox(string.Empty, "box3").SetCompleteCallback(delegate () {
                Global.buildButtonVisible = true;
            }).Display();
        }
        else
        {
            Request(true);
        }
    }
}
