/*
 * Runs the VIP gold earnings popup, with a progress bar of gold against a maximum, a claim
 * countdown and a claim button. The static Show loads the prefab once and registers it with
 * VIPMgr. It then opens the popup and, after "official" payment data arrives, reads cur, max and
 * the countdown from the VIPMgr passed in. While the player is VIP, Update refreshes the bar and
 * countdown about once a second and unlocks claiming once cur reaches 100. On a successful
 * VIPMgr.Claim, the bar tweens to zero and a VIPGoldClaim event carries the slider's rect.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIVIPEarning : MonoBehaviour
{
    /// <summary>
    /// The claim button stays locked while the manager's cur is below this value.
    /// </summary>
    private const int claimLimit = 100;
    private static UIVIPEarning earning;
    private static GameAssetRequest request;

    [SerializeField] private Popup popup;
    [SerializeField] private GameObject loading;
    [SerializeField] private GameObject blockMask;
    [SerializeField] private GameObject block;
    [SerializeField] private GameObject _leftClaimTime;
    [SerializeField] private Button claim;
    [SerializeField] private Slider slider;
    [SerializeField] private Text schedule;
    [SerializeField] private Text claimTime;
    [SerializeField] private CanvasGroup canvasGroup;

    private Transform _canvasTrans;
    private Transform _trans;
    private VIPMgr _mgr;
    private Action _closeCallBack;
    private int _blockVisibleCount;

    private float _timeFlag;

    private float SliderBar
    {
        get { return slider.value; }
        set
        {
            value = Mathf.Clamp01(value);
            slider.value = value;
            // The label shows the filled part of max: with max 200 and value 0.5 it shows 100 and
            // 200, each passed through Utils.FormatNum.
            schedule.text = $"{Utils.FormatNum((long) (_mgr.max * value))}/{Utils.FormatNum(_mgr.max)}";
        }
    }

    private bool BlockVisible
    {
        set
        {
            // Each true adds one and each false removes one, never going below zero; after true,
            // true, false the count is 1, so block stays shown and blockMask hidden.
            _blockVisibleCount += value ? 1 : -1;
            _blockVisibleCount = Mathf.Clamp(_blockVisibleCount, 0, int.MaxValue);
            block.SetActive(_blockVisibleCount > 0);
            blockMask.SetActive(_blockVisibleCount <= 0);
        }
    }

    public static bool Visible
    {
        get { return earning != null && earning.popup.visible; }
    }

    public static IEnumerator Show(VIPMgr mgr, Action close = null, float delay = 0f)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        Global.locked = true;
        if (earning == null)
        {
            yield return Initialize();
        }

        // Set on every Show; Update and the claim path read this manager.
        earning._mgr = mgr;
        earning._closeCallBack = close;
        earning.ShowPanel();
        Global.locked = false;

        earning.loading.SetActive(true);

        // Polls each frame and gives up if the popup closes first, in which case SetPanelInfo
        // never runs.
        while (PaymentData.IsDataBack("official") == false)
        {
            if (earning == null || !earning.popup.visible)
            {
                yield break;
            }

            yield return null;
        }

        earning.loading.SetActive(false);
        earning.SetPanelInfo();
    }

    private static IEnumerator Initialize()
    {
        if (earning != null)
        {
            yield break;
        }

        request = GameAssets.LoadAsync<GameObject>("VIP/UI_VIPEarning");
        yield return request;
        earning = Instantiate(request.asset as GameObject).GetComponent<UIVIPEarning>();
        VIPMgr.SetUIEarning(earning);
    }

    private void OnEnable()
    {
        EventCenter.AddListener("VIPGoldMaskBlockVisible", OnMaskBlockVisible);
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener("VIPGoldMaskBlockVisible", OnMaskBlockVisible);
    }

    private void OnMaskBlockVisible(object obj)
    {
        BlockVisible = (bool) obj;
    }

    private void OnDestroy()
    {
        if (request != null)
        {
            request.Unload();
        }
    }

    private void ShowPanel()
    {
        // Removes one from the block count rather than resetting it.
        BlockVisible = false;

        canvasGroup.DOFade(0.7f, 0.4f);
        CoroutineProxy.Start(popup.Show());

        CleanPanelInfo();

        var info = new BackInfo(this.name);
        info.close = HidePanel;
        EventCenter.Invoke("WindowChange", info);
    }

    private void CleanPanelInfo()
    {
        schedule.text = string.Empty;
        claimTime.text = string.Empty;
        _leftClaimTime.SetActive(false);
    }

    private void SetPanelInfo(bool isDynamic = false)
    {
        SetSchedule(isDynamic);
        Utils.SetButtonLocked(claim, _mgr.cur < claimLimit);
    }

    private void SetSchedule(bool isDynamic = false)
    {
        if (isDynamic)
        {
            // After a claim, the bar animates from its current value to 0 over half a second,
            // updating the label at each step through SliderBar.
            DOTween.To(() => SliderBar, x => SliderBar = x, 0f, 0.5f);
        }
        else
        {
            // Float division: cur 50 and max 200 give 0.25.
            SliderBar = (float) _mgr.cur / _mgr.max;
        }

        if (_mgr.countDownSec > 0)
        {
            _leftClaimTime.SetActive(true);
            // The first three characters of the countdown string are dropped; the text turns red
            // in the last 60 seconds.
            claimTime.text = _mgr.countDown.Substring(3);
            claimTime.color =
                _mgr.countDownSec <= 60 ? Color.red : new Color(0.5725f, 0.10196f, 0.18039f);
        }
        else
        {
            _leftClaimTime.SetActive(false);
            claimTime.text = string.Empty;
        }
    }

    public static void Hide()
    {
        if (earning == null)
        {
            return;
        }

        earning.HidePanel();
    }

    public void HidePanel()
    {
        canvasGroup.DOFade(0, 0.4f);

        CoroutineProxy.Start(popup.Hide());

        var info = new BackInfo(this.name);
        EventCenter.Invoke("CloseWindow", info);

        if (_closeCallBack != null)
        {
            _closeCallBack();
            _closeCallBack = null;
        }
    }

    private void Start()
    {
        _trans = this.transform;
        canvasGroup.alpha = 0;
        _canvasTrans = canvasGroup.transform;

        BlockVisible = false;
        Instantiate(Global.assets.loadingPrefab).transform.SetParent(loading.transform, false);
    }

    private void Update()
    {
        if (Global.userData.Vip.Status != VIPStatus.vip)
        {
            // Non-VIP players get the button locked, and the bar and countdown are not refreshed.
            if (claim.enabled)
            {
                Utils.SetButtonLocked(claim, true);
            }

            return;
        }

        ScaleMask();
        UpdateSchedule();
    }

    private void ScaleMask()
    {
        // Skips when unscaled or when the x scale is 0, which would divide by zero; otherwise a
        // scale of 0.5 sets the canvas group's scale to 2.
        if (this.transform.localScale == Vector3.one || _trans.localScale.x == 0)
        {
            return;
        }

        _canvasTrans.localScale = Vector3.one * (1f / _trans.localScale.x);
    }

    private void UpdateSchedule()
    {
        _timeFlag += Time.deltaTime;
        // Accumulates frame time so the refresh below runs about once per second.
        if (_timeFlag < 1f)
        {
            return;
        }

        if (!claim.enabled && _mgr.cur >= claimLimit)
        {
            // Unlocks only while the button is locked and the threshold has been reached.
            Utils.SetButtonLocked(claim, false);
        }

        _timeFlag = 0f;
        SetSchedule();
    }

    public void OnBtnClaimClick()
    {
        Global.loadingActive = true;
        _mgr.Claim(succ =>
        {
            Global.loadingActive = false;

            if (!succ)
            {
                NetUtils.BadNetwork();
                return;
            }

            OnClaimSucc();
        });
    }

    public void OnClaimSucc()
    {
        SetPanelInfo(true);
        // Locked whatever cur is; UpdateSchedule unlocks it again once cur is at least 100.
        Utils.SetButtonLocked(claim, true);
        EventCenter.Invoke("VIPGoldClaim", slider.transform as RectTransform);
    }

    public void OnBtnCheckDetailClick()
    {
        VIPMgr.ShowPrivilege();
    }
}
