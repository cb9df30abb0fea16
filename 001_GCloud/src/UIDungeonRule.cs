/*
 * Builds a dungeon rules window from localized text. OnInit reads the rule titles and each title's
 * sub-item array, sizes two object pools from those counts and hooks the close button. OnOpen
 * fills _content with a title row per rule, followed by its numbered sub-items, and inserts a
 * reward table right after the second title. Update keeps two time-dependent lines current while
 * the window shows. OnDisable returns the pooled rows and destroys the reward list, so each open
 * rebuilds it; OnWinDestroy releases the pools.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIDungeonRule : UIWin
{
    [SerializeField]
    private Button _closeBtn;
    [SerializeField]
    private GameObject _content;
    [SerializeField]
    private GameObject _detailItem;
    [SerializeField]
    private GameObject _rewardItem;

    private GameObject _rewardList;

    private GameObject _detailGo;

    private ObjectPool _detailPool;
    private ObjectPool _rewardPool;

    private DungeonRewardRulesData _rewardData;
    private string[] _rulesTitle;
    private List<DungeonRewardRulesData> _rewardItemList = new List<DungeonRewardRulesData>();
    ArrayList _rules = new ArrayList();

    private int _itemNum;
    private int _rewardItemNum;

    /// <summary>
    /// Sub-item keys are the title key plus index plus ".tip": title "UI.Dungeon.Rules.title" gives
    /// "UI.Dungeon.Rules.title0.tip", "…title1.tip" and so on, so _rules[i] lines up with
    /// _rulesTitle[i].
    /// </summary>
    private void GetRules(string ruleTitleKey)
    {
        _rulesTitle = Language.GetArray(ruleTitleKey);
        string ruleContentKey = ruleTitleKey + "{0}.tip";
        for (int i = 0; i < _rulesTitle.Length; i++)
        {
            string[] _rulesItem = Language.GetArray(string.Format(ruleContentKey, i));
            _rules.Add(_rulesItem);
        }
    }

    /// <summary>
    /// Counts one row per title plus one per sub-item: titles with 2, 0 and 4 items give 6 + 3 = 9.
    /// _itemNum only grows, so this is meant to run once.
    /// </summary>
    private void SetDetailItemNum()
    {
        for (int i = 0; _rulesTitle != null && i < _rulesTitle.Length; i++)
        {
            string[] item = _rules[i] as string[];
            if (item!=null && item.Length > 0)
            {
                _itemNum += item.Length;
            }
        }
        _itemNum += _rulesTitle.Length;  //标题
    }

    private void SetRewardItemNum()
    {
        _rewardItemNum = _rewardItemList.Count;
    }

    protected override void OnInit()
    {
        GetRules("UI.Dungeon.Rules.title");
        SetDetailItemNum();
        SetRewardItemNum();
        _detailPool = new ObjectPool(_detailItem, _itemNum, true);
        _rewardPool = new ObjectPool(_rewardItem, _rewardItemNum, true);
        _rewardItemList = DungeonData.dataBase.RewardRules.rewardItemList;
 
        //按钮事件
        _closeBtn.onClick.AddListener(Close);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        SetRulesContent();
    }

    /// <summary>
    /// Rows are added to _content in order: title of rule 0, its items, title of rule 1, the reward
    /// table, rule 1's items, and so on; Update depends on this order.
    /// </summary>
    private void SetRulesContent()
    {
        for (int i = 0; i < _rulesTitle.Length; i++)
        {
            _detailGo = _detailPool.Retrive();
            _detailGo.transform.SetParent(_content.transform, true);
            _detailGo.transform.localScale = Vector3.one;
            _detailGo.transform.localPosition = Vector3.zero;
            _detailGo.transform.Find("orderNum").gameObject.SetActive(false);
            string ruleStr = _rulesTitle[i];
            // Only the second title gets the boss name filled into its placeholder.
            if (i == 1)
            {
                ruleStr = string.Format(_rulesTitle[i], Language.GetText("UI.Dungeon.BossName"));
            }
            _detailGo.transform.Find("detail").GetComponent<Text>().text = ruleStr;
            if (i == 1)
            {
                 SetRewardContent();
            }
            // Rules whose sub-item array is null show only their title row.
            if (i > _rules.Count || _rules[i] == null)
            {
                continue;
            }
            string[] itemEach = _rules[i] as string[];
            for (int index = 0; index < itemEach.Length; index++)
            {

                _detailGo = _detailPool.Retrive();
                _detailGo.transform.SetParent(_content.transform);
                _detailGo.transform.localScale = Vector3.one;
                _detailGo.transform.localPosition = Vector3.zero;
                _detailGo.transform.Find("orderNum/num").GetComponent<Text>().text = (index + 1).ToString();
                string str = itemEach[index];
                // These placeholder fills go by position inside each list, so item 0, 1 and 4 of
                // every rule are formatted, not only those of rule 0.
                if (index == 0)
                {
                    str = string.Format(str, Language.GetText("UI.Dungeon.BossName"), DungeonSceneManager.mInstance.timeRemain);
                }
                if (index == 1)
                {
                    str = string.Format(str, DungeonData.dataBase.shellNumEveryDay, DungeonSceneManager.mInstance.timeRemain);
                }
                if (index == 4)
                {
                    str = string.Format(str, DungeonData.dataBase.RewardRules.minDamageCanGetReward);
                }
                _detailGo.transform.Find("detail").GetComponent<Text>().text = str;
            }     
        }
    }

    /// <summary>
    /// Re-formats the two lines that show timeRemain each frame while the popup and content are
    /// active, so the countdown stays current; _rules[0] must hold at least two items.
    /// </summary>
    void Update()
    {
        if (_popup !=null && _popup.gameObject.activeSelf && _content.activeSelf)
        {
            // With the row order from SetRulesContent, child 0 is rule 0's title, so children 1
            // and 2 are its first two items.
            string str = ((string[])_rules[0])[0];
            _content.transform.GetChild(1).Find("detail").GetComponent<Text>().text = string.Format(str, Language.GetText("UI.Dungeon.BossName"), DungeonSceneManager.mInstance.timeRemain);
            str = ((string[])_rules[0])[1];
            _content.transform.GetChild(2).Find("detail").GetComponent<Text>().text = string.Format(str, DungeonData.dataBase.shellNumEveryDay, DungeonSceneManager.mInstance.timeRemain);
        }
        
    }

    /// <summary>
    /// A new GameObject is made on each call and is destroyed in OnDisable. The layout centers rows
    /// 6 units apart and does not force-expand them, so each row keeps its own size.
    /// </summary>
    private void CreateRewardList()
    {
        _rewardList = new GameObject("rewardList");
        _rewardList.transform.SetParent(_content.transform, true);
        _rewardList.transform.localScale = Vector3.one;
        _rewardList.transform.localPosition = Vector3.zero;
        var layout = _rewardList.AddComponent<VerticalLayoutGroup>();
        layout.spacing = 6f;
        layout.childAlignment = TextAnchor.MiddleCenter;
        layout.childForceExpandWidth = false;
        layout.childForceExpandHeight = false;
    }

    /// <summary>
    /// Builds a header for the self reward, one row from entry 0, a header for assist rewards, then
    /// one row per remaining entry; _rewardItemList needs at least one entry.
    /// </summary>
    private void SetRewardContent()
    {
        CreateRewardList();

        GameObject item = _rewardPool.Retrive();
        UIRuleRewardDetail com = item.GetComponent<UIRuleRewardDetail>();
        com.SetTitle(Language.GetText("UI.Dungeon.Rules.RewardItemSelf"));
        item.transform.SetParent(_rewardList.transform, true);
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = Vector3.zero;
        //0
        item = _rewardPool.Retrive();
        com = item.GetComponent<UIRuleRewardDetail>();
        // Rank -1 hides the rank badge; the inner text " " is not empty, so SetData leaves that
        // label shown.
        com.SetData(-1, " ", FormatMoney(_rewardItemList[0].minMoney, _rewardItemList[0].maxMoney), FormatEnergy(_rewardItemList[0].minEnergy, _rewardItemList[0].maxEnergy), _rewardItemList[0].randomRsc > 0);
        item.transform.SetParent(_rewardList.transform, true);
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = Vector3.zero;

        item = _rewardPool.Retrive();                                     
        com = item.GetComponent<UIRuleRewardDetail>();                            
        com.SetTitle(Language.GetText("UI.Dungeon.Rules.RewardItemAssist"));
        item.transform.SetParent(_rewardList.transform, true);
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = Vector3.zero;
        for (int i = 1; i < _rewardItemList.Count; i++)
        {
            item = _rewardPool.Retrive();
            com = item.GetComponent<UIRuleRewardDetail>();
            string rank = i.ToString();
            // Ranks 1 to 5 show as plain numbers; from 6 on a plus is added and the label is
            // right-aligned, so entry 7 reads "7+".
            if (i>= 6)
            {
                rank = i + "+";
                com.transform.Find("Layout/InnerText").GetComponent<Text>().alignment = TextAnchor.MiddleRight;
            }
            string rscText = string.Empty;
            // Only entries after 6 get the line stating the minimum damage for more reward.
            if (i > 6)
            {
                rscText = string.Format(Language.GetText("UI.Dungeon.Rules.minDamange"), DungeonData.dataBase.RewardRules.minDamageCanGetMoreReward);
            }

            com.SetData(-1, rank, FormatMoney(_rewardItemList[i].minMoney, _rewardItemList[i].maxMoney), FormatMoney(_rewardItemList[i].minEnergy, _rewardItemList[i].maxEnergy), 
                        _rewardItemList[i].randomRsc > 0, rscText);
            item.transform.SetParent(_rewardList.transform, true);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;

        }
    }



    /// <summary>
    /// Returns empty when minMoney is 0 or less, which makes SetData hide the coin parts; otherwise
    /// gives the two shortened amounts joined by "～".
    /// </summary>
    private string FormatMoney(int minMoney, int maxMoney)
    {
        string content = string.Empty;
        if (minMoney > 0)
        {
            content = content + Utils.ShortenMoney(minMoney, false) + "～" + Utils.ShortenMoney(maxMoney, false);
        }
        return content;
    }
    /// <summary>
    /// Same rule without shortening: 5 and 10 give "5～10", and a min of 0 gives "".
    /// </summary>
    private string FormatEnergy(int minEnergy, int maxEnergy)
    {
        string content = string.Empty;
        if (minEnergy > 0)
        {
            content = content + minEnergy + "～" + maxEnergy;
        }
        return content;
    }

    /// <summary>
    /// Pooled rows go back to their pools, but the reward list object is destroyed, so the next
    /// open creates a new one.
    /// </summary>
    void OnDisable()
    {
        _detailPool.Recycle();
        _rewardPool.Recycle();
        Destroy(_rewardList);
    }

    /// <summary>
    /// The pools are nulled after Destroy, so OnDisable must not run after this.
    /// </summary>
    protected override void OnWinDestroy()
    {
        _detailPool.Destroy();
        _rewardPool.Destroy();
        _detailPool = null;
        _rewardPool = null;

    }
}
