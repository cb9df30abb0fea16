/*
 * Shows the reward popup for a finished puzzle. Show loads the prefab once and asks the server for
 * the reward. On success it fills the popup slots, takes every piece off the frame, hides the
 * puzzle panel and opens the popup. The reward data waits in mJson until Claim, reached directly
 * or after sharing, applies it to the player's properties and clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 拼图完成奖励
/// </summary>
public class UIPuzzleReward : MonoBehaviour
{ 
    public Popup pop;
    /// <summary>
    /// texts and imgs are matched by slot: Parse writes reward entry i into texts[i] and imgs[i],
    /// so both need at least as many entries as there are reward keys.
    /// </summary>
    public Text[] texts;
    public Image[] imgs;
    public Transform list;
    private LitJson.JsonData mJson;
    private static GameAssetRequest request;
    private static bool isIniting;
    public static UIPuzzleReward mInstance = null;

    /// <summary>
    /// isIniting stops a second call from loading the prefab while the first load is still in
    /// progress. That second call returns before mInstance exists, and Show then ends without a request.
    /// </summary>
    public static IEnumerator Initialize()
    {
        if (null != mInstance)
            yield break;

        if (isIniting)
            yield break;

        isIniting = true;

        request = GameAssets.LoadAsync<GameObject>("Puzzle/UI_PuzzleReward");
        yield return request;
        mInstance = Instantiate(request.asset as GameObject).GetComponent<UIPuzzleReward>();

        isIniting = false;
    }

    public static IEnumerator Show()
    {
        yield return Initialize();
        // mInstance is still null when another call is loading the prefab, so this call ends
        // without showing anything.
        if (null == mInstance)
            yield break;
        yield return mInstance.RequestReward();
        mInstance.ShowRewardAndHideMainPanel();
    }

    void ShowRewardAndHideMainPanel()
    {
        // mJson stays null when the request failed, so nothing is shown in that case.
        if (null == mInstance || mJson == null) return;
        Parse(mJson);
        // PuzzleUse numbers frame slots from 1, so slot index i is passed as i + 1.
        for (int i = 0; i < UIPuzzle.mPuzzleData.isOnFrame.Count; ++i)
        {
            UIPuzzle.mPuzzleData.PuzzleUse(i + 1, false);
        }
        UIPuzzle.mInstance.Hide();
        CoroutineProxy.Start(pop.Show());
    }

    IEnumerator RequestReward()
    {
        Global.loadingActive = true;
        mJson = null;
        HTTPOperation request = HTTP.Submit("pic/reward/");

        yield return request;
        LitJson.JsonData json = request.GetJsonData();
        // A missing ret reads as int.MinValue, so it counts as a failure just like a non-zero
        // code.
        if (JsonUtils.GetInt(json, "ret", int.MinValue) != 0)
        {
            NetUtils.BadNetwork();
            Global.loadingActive = false;
            yield break;
        }
        if (null != UIPuzzle.mPuzzleData)
            UIPuzzle.mPuzzleData.isComplete = false;

        // mJson is set last and only on success; Claim later passes this data object to
        // UserProperty.Update.
        json = JsonUtils.GetJson(json, "data");
        Global.loadingActive = false;
        mJson = json;
    }

    void Parse(LitJson.JsonData json)
    {
        LitJson.JsonData randReward = JsonUtils.GetJson(json, "randReward");
        json = JsonUtils.GetJson(json, "reward");
        //显示玩家获得的物品
        int i = 0;
        // Each reward key fills the next slot in order; money is formatted with FormatNum, and
        // other amounts are shown as plain integers.
        foreach (string key in json.Keys)
        {
            if (key == "money")
            {
				texts[i].text = Utils.FormatNum(JsonUtils.GetInt(json, key, 0));
            }
            else
            {
                texts[i].text = JsonUtils.GetInt(json, key, 0).ToString();
            }
                
            imgs[i].sprite = PropertyUtils.GetSprite(key);
            imgs[i].SetNativeSize();
            i++;
        }

        // Keeps as many rows as there are reward keys: with money and tili, children 0 and 1 show
        // and the rest hide.
        for (int j = 0; j < list.transform.childCount; ++j)
        {
            if (j >= i)
            {
                list.transform.GetChild(j).gameObject.SetActive(false);
            }
            else
            {
                list.transform.GetChild(j).gameObject.SetActive(true);
            }
        }

        foreach (string key in randReward.Keys)
        {
            if (null != UIPuzzle.mPuzzleData)
            {
                // Keys other than money and tili are kept as the random prop; if there are
                // several, the last one read wins.
                if (key != "money" && key != "tili")
                {
                    UIPuzzle.mPuzzleData.propName = key;
                    UIPuzzle.mPuzzleData.propNum = JsonUtils.GetInt(randReward, key, 0);
                }
            }
        }
    }
    void TencentCallBack(FriendShareResult result)
    {
        // The reward is claimed whether or not the share succeeded; only the tip depends on the
        // result.
        if (result.IsSucc) TopTip.Show(Language.GetText("Tencent.share.Succ"));
        Claim();
    }
    public void Claim()
    {
        Hide();
        // Applied before mJson is cleared, since Update is given that data.
        UserProperty.Update(mJson).PlayRewardsBox("", "box3");
        mJson = null;
        EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "pic", "notice", false));
    }

    public void Share()
    {
        if (Global.platform == Platform.Tencent)
        {
            CameraPhotoPanel.Show(TencentShareType.PuzzleFinish, TencentCallBack, null);
        }
        else
        {
            // Claim is passed as the share callback, so the reward is applied when the share
            // returns.
            FacebookDelegate.Share("PuzzleSent", Claim, null);
        }
        
    }

    public void Hide()
    {
        StartCoroutine(pop.Hide());
        if (null != UIPuzzle.mInstance)
            UIPuzzle.mInstance.Hide();
    }
    void OnDestroy() { request.Unload(); }
}
