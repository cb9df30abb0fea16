/*
 * Shows the dungeon boss reward popup and claims the reward from it. The static Init coroutine
 * loads and instantiates the prefab once, then opens the popup and requests the damage detail,
 * whose callback fills a ranking list. ClaimReward saves the share toggle, optionally opens the
 * share panel, and then sends a getreward request. Its callback releases the global lock and hides
 * the popup, and on success it shows the reward, clears isClaim and exits the battle. When the
 * no-earning state is set, a tip is shown and the battle exits without any popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIDungeonRewardGet : MonoBehaviour
{
    /// <summary>
    /// The one instance Init creates. OnDestroy sets it back to null, so the next Init loads the
    /// prefab again.
    /// </summary>
    private static UIDungeonRewardGet mInstance;
    public Popup popup;
    public GameObject detail;
    public GameObject detailRequestFailed;
    public Toggle toggle;
    public Image[] propImg;
    public Text[] shoptext;
    public GameObject damageItem;
    public GameObject detailList;
    public GameObject list;
    /// <summary>
    /// True while the prefab loads, so a second Init during the load returns at once instead of
    /// building a second instance.
    /// </summary>
    public static bool isIniting;
    /// <summary>
    /// Kept so that OnDestroy can unload the loaded asset.
    /// </summary>
    private static GameAssetRequest request;

    private static bool mIsClaim;
    public static bool isClaim
    {
        get { return mIsClaim; }
        set { mIsClaim = value; }
    }

    public static IEnumerator Init()
    {
        if (UINoEarningEntrance.isNoEarning)
        {
            ShowNoEarning();
            yield return DungeonSceneManager.mInstance.ExitBattle();
        }
        else
        {
            // A call made during loading does not wait for the first one and shows nothing.
            if (isIniting)
                yield break;

            if (mInstance == null)
            {
                isIniting = true;
                // Global.locked stays set for the whole async load and is released before Show
                // runs.
                Global.locked = true;

                request = GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonRewardGet");
                yield return request;
                mInstance = (Instantiate(request.asset as GameObject) as GameObject).GetComponent<UIDungeonRewardGet>();
                Global.locked = false;

                isIniting = false;
            }
            // Every Init that gets here ends in Show, so a later call with an existing instance
            // reopens the popup and asks for the detail again.
            yield return mInstance.Show();
        }
    }

    void Awake()
    {
        // Both panels stay hidden until the detail request answers, and then
        // RequestCallback_Detail turns exactly one of them on.
        detail.SetActive(false);
        detailRequestFailed.SetActive(false);
        // The toggle starts from the saved share choice. When the share entry is hidden it is
        // forced off, so ClaimReward goes straight to ClaimRequest.
        toggle.isOn = FriendsController.GetInstance().GetShareDefault(TencentShareType.KillBoss);
        if (Global.IsHideShareEntry)
        {
          toggle.isOn = false;
          toggle.gameObject.SetActive(false);
        }
    }

    static void ShowNoEarning()
    {
        UINoEarningEntrance.ShowTip();
    }

    IEnumerator Show()
    {
        popup.Show();
        // The detail request is keyed by the RewardPush id, and its answer arrives in
        // RequestCallback_Detail.
        DungeonSceneManager.Request(DungeonData.Classify.detail, Utils.Hash("id", DungeonData.dataBase.RewardPush.Id), RequestCallback_Detail);
        yield return null;
        yield return null;
    }

    void RequestCallback_Detail(int ret, DungeonData.Classify type)
    {
        if (ret == 0)
        {
            // On success, one damage row is made under detailList for each entry in damageList.
            // Scale and position are reset after SetParent.
            for (int i = 0; i < DungeonData.dataBase.damageList.Count; i++)
            {
                GameObject obj = Instantiate(damageItem) as GameObject;
                obj.transform.SetParent(detailList.transform);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                UIDungeonDamageItem item = obj.GetComponent<UIDungeonDamageItem>();
                item.userName = DungeonData.dataBase.damageList[i].name;
                item.damageNumber = DungeonData.dataBase.damageList[i].damage;
                item.SetParms(false, true, new Vector2(310, 35), 25);
                item.SetCol(new Color32(59,99,160,255));
            } 
        }
        
        // A ret of 0 shows the detail panel; any other value shows the failure panel.
        detail.SetActive(ret == 0);
        detailRequestFailed.SetActive(ret != 0);
    }

    public void ClaimReward()
    {
        // The choice is saved before branching, so it is kept whether or not sharing happens.
        FriendsController.GetInstance().SetShareDefault(TencentShareType.KillBoss, toggle.isOn);

        if (toggle.isOn)
        {
            // The claim goes on in TencentCallBack once the share panel reports back.
            FriendsController.GetInstance().ShareFriendPanel(TencentShareType.KillBoss, TencentCallBack);
        }
        else
        {
            ClaimRequest();
        }
    }

    void TencentCallBack(FriendShareResult result)
    {
        // The success tip shows only on that platform, but the claim request is sent whatever the
        // share result.
        if (result.IsSucc && Global.platform == Platform.Tencent)
        {
            TopTip.Show(Language.GetText("Tencent.share.Succ"));    //Tencent分享成功
        }
        ClaimRequest();
    }

    void ClaimRequest()
    {
        Request();
    }

    void Request()
    {
        // The lock and the loading indicator stay on until RequestCallback clears them.
        Global.locked = true;
        Global.loadingActive = true;
        DungeonSceneManager.Request(DungeonData.Classify.getreward, Utils.Hash("id", DungeonData.dataBase.RewardPush.Id), RequestCallback);
    }

    void RequestCallback(int ret, DungeonData.Classify type)
    {
        // On failure a network error is shown, yet the popup still closes and Hide(ret) skips the
        // reward.
        if (ret != 0)
        {
            NetUtils.BadNetwork();
        }
        Global.locked = false;
        Global.loadingActive = false;
        CoroutineProxy.Start(Hide(ret));

        RemoveAndroidBackListener();
    }

    IEnumerator Hide(int ret)
    {
        yield return popup.Hide();
        // The reward display must finish before the battle exits and the food reward event is
        // sent.
        if (ret == 0)
        {
            yield return MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForIncrement(DungeonData.dataBase.claimReward.rewardJson).Display().WaitForComplete();

            isClaim = false;
            if (DungeonSceneManager.mInstance != null)
                yield return DungeonSceneManager.mInstance.ExitBattle();

            EventCenter.Invoke("UnionShowGetFoodReward", null);
        }
    }

    private void AddAndroidBackListener()
    {
        BackInfo info = new BackInfo(mInstance.name);
        info.close = mInstance.ClaimReward;
        EventCenter.Invoke("WindowChange", info);
    }
    private void RemoveAndroidBackListener()
    {
        BackInfo info = new BackInfo(mInstance.name);
        info.isCleanList = false;
        EventCenter.Invoke("CloseWindow", info);
    }

    void OnDestroy()
    {
        // Clearing the static reference makes the next Init load and instantiate a fresh prefab.
        mInstance = null;
        request.Unload();
    }
}
