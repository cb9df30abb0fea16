/*
 * Shows a single free-energy popup during a guide step. Initialize must run first: it loads the
 * prefab asynchronously, creates one instance and keeps the load request so that OnDestroy can
 * unload it. Until then, Show returns null. Show picks the guest or non-guest text group and opens
 * the popup. The button calls OnGetReward, which submits a request and, if the request succeeds,
 * closes the popup, applies the returned data and sets isRewarded.
 */
using LitJson;
using System.Collections;
using UnityEngine;
using Spine.Unity;
using XLua;

/// <summary>
/// 与兽交互引导时获得免费体力
/// </summary>
[Hotfix]
public class GuideFreeEnergy : MonoBehaviour
{
    private static GuideFreeEnergy mInstance = null;

    private static GameAssetRequest request;

    #region 界面控件
    public GameObject guestTexts;
    public GameObject facebookTexts;
    public GameObject freeEnergyButton;
    #endregion

    private Popup popup;

    public SkeletonGraphic spineAni;

    public static bool isRewarded;

    #region 初始化与资源加载工作

    private void Awake()
    {
        popup = GetComponent<Popup>();

        NewbieGuide.SetClickTarget("FreeEnergyButton", freeEnergyButton.transform, 1.5f);
        // Reset on every Awake, so the flag only reports a reward claimed since the latest
        // instance was created.
        isRewarded = false;
    }

    private void OnDestroy()
    {
        //卸载资源
        request.Unload();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <returns>初始化完成时会返回一个已初始化了的实例对象</returns>
    public static IEnumerator Initialize()
    {
        // After the first successful call this is skipped, so later calls reuse the same instance
        // and request.
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Spine3/GuideFreeEnergy");
            yield return request;

            GameObject obj = request.asset as GameObject;
            GameObject inst = Instantiate(obj);

            mInstance = inst.GetComponent<GuideFreeEnergy>();
        }
    }

    /// <summary>
    /// 显示提示
    /// </summary>
    public static GameObject Show()
    {
        if (mInstance != null)
        {
            CoroutineProxy.Start(mInstance.ShowInternal());
            return mInstance.gameObject;
        }
        return null;
    }

    /// <summary>
    /// 提示显示内部工作
    /// </summary>
    protected IEnumerator ShowInternal()
    {
        // Exactly one of the two text groups is visible, chosen by whether the player is a guest.
        guestTexts.SetActive(Global.isGuest);
        facebookTexts.SetActive(!Global.isGuest);
        yield return popup.Show();
    }

    #endregion

    /// <summary>
    /// 点击按钮时
    /// </summary>
    public void OnGetReward()
    {
        CoroutineProxy.Start(GetReward());
    }

    //开始获送体力和货币
    IEnumerator GetReward()
    {
        HTTPOperation operation = HTTP.Submit("guideLocal/freeEnergy/", null);
        yield return operation;

        JsonData jsonData = operation.GetJsonData();

        // A missing ret falls back to int.MinValue and so counts as failure; on failure the popup
        // stays open and isRewarded stays false.
        if (JsonUtils.GetInt(jsonData, "ret", int.MinValue) == 0)
        {
            yield return popup.Hide();

            // The popup is hidden before the user data is applied, and isRewarded is set only
            // after that update has finished.
            yield return UserProperty.Update(JsonUtils.GetJson(jsonData, "data")).WaitForCompletion();

            isRewarded = true;
        }
    }
}
