/*
 * Builds and shows a popup of dungeon rule and reward texts. The static Init coroutine loads four
 * prefabs in order into the shared request list, creates the popup once and runs Show. Awake
 * builds two row pools from prefabs that Init loaded before the popup prefab. Show adds a title
 * row and one row per localized tip key it finds, lets FormatRewardRule build a reward table in
 * the last row, then refreshes rows with a {4} placeholder each second while the popup is active.
 * Hide recycles the pooled rows and reports the close, and OnDestroy unloads the loaded assets.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Money and energy ranges for one reward tier; randomRsc equal to 1 turns on the random resource
/// mark for that tier's row.
/// </summary>
public class DungeonRewardRulesItem
{
    public int minMoney;
    public int maxMoney;
    public int minEnergy;
    public int maxEnergy;
    public int randomRsc;
}
public class UIDungeonRules : MonoBehaviour {
    /// <summary>
    /// Set by Init and cleared in OnDestroy; while it is non-null, Init does nothing.
    /// </summary>
    static UIDungeonRules mInstance;
    public Popup popup;

    ObjectPool detailPool;
    ObjectPool detailTittlePool;
    private static GameObject item;
    private static GameObject tittleItem;
    private static GameObject rewardItem;

    public GameObject list;

    public Coroutine showCoroutine;
    /// <summary>
    /// Static so OnDestroy can unload every asset Init loaded; indexes 0 to 3 follow load order,
    /// and clearing it also ends Show's refresh loop.
    /// </summary>
    static List<GameAssetRequest> request = new List<GameAssetRequest>();
    List<GameObject> haveTimeCountObj;
    public static IEnumerator Init()
    {
        if (mInstance == null)
        {
            Global.locked = true;
            request.Add(GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonDetailItem"));
            yield return request[0];
            item = request[0].asset as GameObject;
            request.Add(GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonDetailTittleItem"));
            yield return request[1];
            tittleItem = request[1].asset as GameObject;
            request.Add(GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonRewardDetail"));
            yield return request[2];
            rewardItem = request[2].asset as GameObject;
            request.Add(GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonRules"));
            yield return request[3];
            // Instantiate runs Awake, which reads item and tittleItem, so those two loads must
            // finish before this line.
            mInstance = (Instantiate(request[3].asset as GameObject)).GetComponent<UIDungeonRules>();
            Global.locked = false;
            yield return mInstance.Show();
        }
    }
    void Awake()
    {

        detailPool = new ObjectPool(item, 7, true);
        detailTittlePool = new ObjectPool(tittleItem, 2, true);
    }

    void OnDestroy()
    {
        detailTittlePool.Destroy();
        detailTittlePool = null;

        detailPool.Destroy();
        detailPool = null;

        mInstance = null;
        // Unloads each stored request and empties the list, so a later Init starts again at index
        // 0.
        foreach (var asset in request)
            asset.Unload();
        request.Clear();
    }

    IEnumerator Show()
    {
        // Rows are added while keys tip0, tip1, ... exist and stop at the first gap; with tip0 to
        // tip3 present and tip4 missing, four rows are made.
        int order = 0;
        List<string> haveTimeCountList = new List<string>();
        haveTimeCountObj = new List<GameObject>();
        #region 规则
        GameObject obj = detailTittlePool.Retrive();
        obj.transform.SetParent(list.transform);
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.GetChild(0).GetComponent<Text>().text = Language.GetText("UI.Dungeon.Rules.tiptittle0");
        while(Language.ContainsKey(string.Format("UI.Dungeon.Rules.tip{0}", order)))
        {
            obj = detailPool.Retrive();
            // A {4} placeholder means the text shows timeRemain, so the row and its key are kept
            // for the per-second refresh; the two lists stay index-aligned.
            if(Language.GetText(string.Format("UI.Dungeon.Rules.tip{0}", order)).Contains("{4}"))
            {
                haveTimeCountObj.Add(obj);
                haveTimeCountList.Add("UI.Dungeon.Rules.tip" + order.ToString());
            }
            obj.transform.SetParent(list.transform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            // The third rule row (order 2) hides its number label; the others show order + 1, so
            // order 0 shows "1.".
            if(order != 2)
            {
                obj.transform.GetChild(0).gameObject.SetActive(true);
                obj.transform.GetChild(0).GetComponent<Text>().text = (order + 1).ToString() + ".";
            }
            else
            {
                obj.transform.GetChild(0).gameObject.SetActive(false);
            }
            // Format arguments: {0} boss name, {1} summonConsume, {2} shellNumEveryDay, {3}
            // expireTime divided by 3600 (7200 gives 2), {4} timeRemain.
            obj.transform.GetChild(1).GetComponentInChildren<Text>().text = string.Format(Language.GetText("UI.Dungeon.Rules.tip" + order.ToString()), Language.GetText("UI.Dungeon.BossName"), DungeonData.dataBase.summonConsume, DungeonData.dataBase.shellNumEveryDay, DungeonData.dataBase.expireTime / 3600f,DungeonSceneManager.mInstance.timeRemain);
            order++;
        }
        #endregion
        order = 0;
        #region 奖励规则
        obj = detailTittlePool.Retrive();
        obj.transform.SetParent(list.transform,false);
        obj.transform.GetChild(0).GetComponent<Text>().text = string.Format(Language.GetText("UI.Dungeon.Rules.tiptittle1"), Language.GetText("UI.Dungeon.BossName"));
        while (Language.ContainsKey(string.Format("UI.Dungeon.Rules.rewardtip{0}", order)))
        {
            obj = detailPool.Retrive();
            if (Language.GetText(string.Format("UI.Dungeon.Rules.rewardtip{0}", order)).Contains("{4}"))
            {
                haveTimeCountObj.Add(obj);
                haveTimeCountList.Add("UI.Dungeon.Rules.rewardtip" + order.ToString());
            }
            // The first reward row (order 0) hides its number label; the label text is still set
            // below for every row.
            if (order != 0)
            {
                obj.transform.GetChild(0).gameObject.SetActive(true);
                obj.transform.GetChild(0).GetComponent<Text>().text = (order + 1).ToString() + ".";
            }
            else
            {
                obj.transform.GetChild(0).gameObject.SetActive(false);
            }
            obj.transform.SetParent(list.transform,false);
            obj.transform.GetChild(0).GetComponent<Text>().text = (order + 1).ToString()+".";
            obj.transform.GetChild(1).GetComponentInChildren<Text>().text = string.Format(Language.GetText("UI.Dungeon.Rules.rewardtip" + order.ToString()), Language.GetText("UI.Dungeon.BossName"), DungeonData.dataBase.summonConsume, DungeonData.dataBase.shellNumEveryDay, DungeonData.dataBase.expireTime / 3600f, DungeonSceneManager.mInstance.timeRemain);
            order++;
        }

        // FormatRewardRule and CreateRewardItem work on the last child of list, which is the last
        // reward row made by the loop above.
        FormatRewardRule(order);
       #endregion
        yield return popup.Show();
        BackInfo info;
        // Announces the window with Hide as its close callback.
        info = new BackInfo(mInstance.name);
        info.close = mInstance.Hide;
        EventCenter.Invoke("WindowChange", info);

        // Ends when the popup is destroyed or inactive, or when OnDestroy empties request.
        while (request.Count != 0 && popup != null && popup.gameObject.activeSelf)
        {
            for (int index = 0; index < haveTimeCountList.Count; index++)
            {
                string key = haveTimeCountList[index];
                // The refresh reads the same key and passes expireTime in hours, like the first
                // fill.
                haveTimeCountObj[index].transform.GetChild(1).GetComponentInChildren<Text>().text = string.Format(Language.GetText(key), Language.GetText("UI.Dungeon.BossName"), DungeonData.dataBase.summonConsume, DungeonData.dataBase.shellNumEveryDay, DungeonData.dataBase.expireTime / 3600f, DungeonSceneManager.mInstance.timeRemain);
            }
            yield return new WaitForSeconds(1);
        }

    }

    void FormatRewardRule(int order)
    {
        // Child 1 of child 1 in the last row is the container for reward entries; its old entries
        // are destroyed first so that entries from a previous fill are not kept.
        Transform trans = list.transform.GetChild(list.transform.childCount - 1).GetChild(1).GetChild(1);
        for(int i = 0;i < trans.childCount;i++)
        {
            Destroy(trans.GetChild(i).gameObject);
        }
        int index;
        string desc;
        // Reads entry 0, so the reward list needs at least one entry; the "self" header comes
        // first and an "assist" header goes before index 1, both using entry 0's flag.
        bool showRsc = DungeonData.dataBase.RewardRules.rewardItemList[0].randomRsc == 1;
        CreateRewardItem(-1, Language.GetText("UI.Dungeon.Rules.RewardItemSelf"),string.Empty, showRsc) ;
        for (index = 0; index < DungeonData.dataBase.RewardRules.rewardItemList.Count; index++)
        {
            if(index == 1)
            {
                showRsc = DungeonData.dataBase.RewardRules.rewardItemList[0].randomRsc == 1;
                CreateRewardItem(-1, Language.GetText("UI.Dungeon.Rules.RewardItemAssist"), string.Empty, showRsc);
            }
            // Only the last two entries get a minimum damage text; with 5 entries, index 4 uses
            // minDamageCanGetReward and index 3 uses minDamageCanGetMoreReward.
            if (index > DungeonData.dataBase.RewardRules.rewardItemList.Count - 3)
            {
                desc = index == DungeonData.dataBase.RewardRules.rewardItemList.Count - 1  ? string.Format(Language.GetText("UI.Dungeon.Rules.rewardtip.minDamage"), DungeonData.dataBase.RewardRules.minDamageCanGetReward) 
                    : string.Format(Language.GetText("UI.Dungeon.Rules.rewardtip.minDamage"), DungeonData.dataBase.RewardRules.minDamageCanGetMoreReward) ;
                CreateRewardItem(index, string.Empty, desc, DungeonData.dataBase.RewardRules.rewardItemList[index].randomRsc == 1);
            }
            else
            {
                showRsc = DungeonData.dataBase.RewardRules.rewardItemList[index].randomRsc == 1;
                CreateRewardItem(index, string.Empty, string.Empty, DungeonData.dataBase.RewardRules.rewardItemList[index].randomRsc == 1);
            }
        }
    }

    /// <summary>
    /// A non-empty title makes a header row and ignores index; otherwise a non-empty desc chooses
    /// the SetData overload that shows the damage text.
    /// </summary>
    void CreateRewardItem(int index,string title = "",string desc = "",bool showRsc = false)
    {
        GameObject obj = Instantiate(rewardItem);
        obj.transform.SetParent(list.transform.GetChild(list.transform.childCount - 1).GetChild(1).GetChild(1),false);
        UIDungeonRewardDetail comp = obj.GetComponent<UIDungeonRewardDetail>();
        if(title != string.Empty)
        {
            comp.SetData(title);
        }
        else
        {
            if(desc != string.Empty )
            {
                comp.SetData(index, FormatMoney(index), FormatTili(index), desc, showRsc);
            }
            else
            {
                comp.SetData(index, FormatMoney(index), FormatTili(index), showRsc);
            }
        }
    }

    /// <summary>
    /// Gives an empty string when minMoney is 0 or less, else both bounds shortened by
    /// Utils.ShortenMoney and joined by "～".
    /// </summary>
    string FormatMoney(int index)
    {
        string result = string.Empty;
        if (DungeonData.dataBase.RewardRules.rewardItemList[index].minMoney > 0)
        {
            result = result + Utils.ShortenMoney(DungeonData.dataBase.RewardRules.rewardItemList[index].minMoney, false) + "～"
                + Utils.ShortenMoney(DungeonData.dataBase.RewardRules.rewardItemList[index].maxMoney, false);
        }
        return result;
    }

    /// <summary>
    /// Same rule for energy without shortening: minEnergy 5 and maxEnergy 10 give "5～10".
    /// </summary>
    string FormatTili(int order)
    {
        string desc = string.Empty;
        if(DungeonData.dataBase.RewardRules.rewardItemList[order].minEnergy > 0)
        {
            desc = desc + DungeonData.dataBase.RewardRules.rewardItemList[order].minEnergy.ToString() + "～" + DungeonData.dataBase.RewardRules.rewardItemList[order].maxEnergy.ToString();
        }
        return desc;
    }

    /// <summary>
    /// Same choice as in FormatRewardRule: the last index gets minDamageCanGetReward, any other
    /// gets minDamageCanGetMoreReward.
    /// </summary>
    string FormatMinDamageDetail(int order)
    {
        if(order == DungeonData.dataBase.RewardRules.rewardItemList.Count - 1)
        {
            return string.Format(Language.GetText("UI.Dungeon.Rules.rewardtip.minDamage"), DungeonData.dataBase.RewardRules.minDamageCanGetReward);
        }
        else
        {
            return string.Format(Language.GetText("UI.Dungeon.Rules.rewardtip.minDamage"), DungeonData.dataBase.RewardRules.minDamageCanGetMoreReward);
        }
    }
    /// <summary>
    /// The popup hide runs as a coroutine on this object, while the rows are recycled and
    /// CloseWindow is sent with isCleanList false straight away.
    /// </summary>
    public void Hide()
    {
        StartCoroutine(popup.Hide());
        detailPool.Recycle();
        detailTittlePool.Recycle();
        BackInfo bInfo = new BackInfo(mInstance.name);
        bInfo.isCleanList = false;
        EventCenter.Invoke("CloseWindow", bInfo);
    }
}
