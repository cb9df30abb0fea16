/*
 * Builds a scrollable rules page for the puzzle feature from localized text arrays, followed by a
 * reward summary. OnInit reads the title array and one detail array per title, counts the row
 * objects needed and sizes a pool to that count. Each OnOpen takes rows from the pool: a title row
 * goes under the content, and a vertical-layout container holds that title's detail rows.
 * OnDisable returns the rows to the pool and destroys the containers, so the next open builds the
 * page again.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class UIPuzzleRule : UIWin
{
    [SerializeField] GameObject _detailItem;
    [SerializeField] Button _closeBtn;
    [SerializeField] GameObject _content;
    [SerializeField] UIPuzzleDetailReward _detailReward;
    List<GameObject> _detailList = new List<GameObject>();
    GameObject _tempDetail;
    ObjectPool _detailPool;
    ArrayList _rules = new ArrayList();
    string[] _rulesTitle;
    int _itemNum = 0;

    /// <summary>
    /// Detail keys are made by putting the title index before ".tip", so two titles under
    /// "UI.Puzzle.Rules.title" read "UI.Puzzle.Rules.title0.tip" and "UI.Puzzle.Rules.title1.tip",
    /// and _rules lines up with _rulesTitle by index.
    /// </summary>
    void GetRules(string ruleTitleKey)
    {
        _rulesTitle = Language.GetArray(ruleTitleKey);
        string subKey = ruleTitleKey + "{0}.tip";

        for (int i = 0; i < _rulesTitle.Length; i++)
        {
            string[] contents = Language.GetArray(string.Format(subKey, i));
            _rules.Add(contents);
        }

    }

    /// <summary>
    /// Counts one row per title plus one per detail line, e.g. three titles with 2, 0 and 4 details
    /// give 9 rows for the pool.
    /// </summary>
    void SetDetailItemNum()
    {
        for (int i = 0; (_rulesTitle != null && i < _rulesTitle.Length); i++)
        {
            string[] details = (string[])_rules[i];

            if (details != null && details.Length > 0)
            {
                _itemNum += details.Length;
            }

        }

        _itemNum += _rulesTitle.Length;
    }

    protected override void OnInit()
    {
        GetRules("UI.Puzzle.Rules.title");
        SetDetailItemNum();
        _detailPool = new ObjectPool(_detailItem, _itemNum, true);
        _closeBtn.onClick.AddListener(Close);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        SetRulesContent();
    }

    /// <summary>
    /// The new container becomes _tempDetail, which the next detail rows in SetRulesContent are
    /// parented to, and it is tracked in _detailList so OnDisable can destroy it.
    /// </summary>
    void CreateDeatilList()
    {
        _tempDetail = new GameObject("detailList");
        _tempDetail.transform.SetParent(_content.transform, true);
        _tempDetail.transform.localScale = Vector3.one;
        _tempDetail.transform.localPosition = Vector3.zero;
        VerticalLayoutGroup _verLayoutG = _tempDetail.AddComponent<VerticalLayoutGroup>();

        _verLayoutG.spacing = 6;
        _verLayoutG.childAlignment = TextAnchor.MiddleLeft;
        _verLayoutG.childForceExpandWidth = false;
        _verLayoutG.childForceExpandHeight = false;
        _detailList.Add(_tempDetail);
    }

    void SetRulesContent()
    {
        for (int i = 0; i < _rulesTitle.Length; i++)
        {
            var _item = _detailPool.Retrive();
            _item.transform.SetParent(_content.transform, true);
            _item.transform.localScale = Vector3.one;
            _item.transform.localPosition = Vector3.zero;
            // Title rows reuse the detail prefab, so the order number is hidden and only the text
            // shows.
            _item.transform.Find("orderNum").gameObject.SetActive(false);
            _item.transform.Find("detail").GetComponent<Text>().text = _rulesTitle[i];

            CreateDeatilList();

            if (i <= _rules.Count && _rules[i] != null)
            {
                string[] _details = (string[])_rules[i];
                for (int j = 0; j < _details.Length; j++)
                {
                    _item = _detailPool.Retrive();
                    _item.transform.SetParent(_tempDetail.transform);
                    _item.transform.localScale = Vector3.one;
                    _item.transform.localPosition = Vector3.zero;
                    // Detail rows are numbered from 1 within their own title.
                    _item.transform.Find("orderNum/num").GetComponent<Text>().text = (j + 1).ToString();

                    // tu jian gui ze bu xu yao shu zi
                    if (i == 0 || i == 2)
                    {
                        _item.transform.Find("orderNum").gameObject.SetActive(false);
                    }

                    _item.transform.Find("detail").GetComponent<Text>().text = _details[j];
                }
            }

        }
        SetRewardContent();
        // Moving the reward block to the last sibling keeps it below every row added in this pass.
        _detailReward.transform.SetAsLastSibling();
    }

    void SetRewardContent()
    {
        // Reward ranges come from the shared puzzle data and are shown as "min-max".
        _detailReward.coinText.text = Utils.FormatNum(UIPuzzle.mPuzzleData.minMoney) + "-" + Utils.FormatNum(UIPuzzle.mPuzzleData.maxMoney);
        _detailReward.spinText.text = UIPuzzle.mPuzzleData.minTili + "-" + UIPuzzle.mPuzzleData.maxTili;
        _detailReward.rscText.text = Language.GetText("UI.Dungeon.Rules.rewardtip.RandomResource");
    }

    void OnDisable()
    {
        _detailPool.Recycle();
        foreach (var _go in _detailList)
        {
            Destroy(_go);
        }
    }

    protected override void OnWinDestroy()
    {
        _detailPool.Destroy();
        _detailPool = null;
    }
}
