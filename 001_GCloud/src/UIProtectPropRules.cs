/*
 * A rules window built from localized string arrays: one array of section titles, plus, for each
 * title index i, a detail array under the title key followed by i and ".tip". OnInit loads the
 * text and sizes an ObjectPool to the total number of lines. Each OnOpen takes pooled items for
 * every title and detail, placing titles under _content and each section's details in a fresh
 * vertical layout container. OnDisable hands the items back to the pool and destroys those
 * containers, so the next open rebuilds them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIProtectPropRules : UIWin {

    [SerializeField] private GameObject _detailItem;
    [SerializeField] private GameObject _content;
    [SerializeField] private Button _closeBtn;

    private ObjectPool _detailPool;
    private List<GameObject> _detailList;
    private GameObject _tempDeatil;

    private ArrayList _rules;
    private string[] _rulesTitle;
    private int _itemNum;

    public UIProtectPropRules() {
        _detailList = new List<GameObject>();
        _rules = new ArrayList();
    }

    private void GetRules(string ruleTitleKey) {
        _rulesTitle = Language.GetArray(ruleTitleKey);
        // With the key passed in OnInit, section 2 reads its details from
        // "FunProp.Protect.Rules.title2.tip".
        string rulesContentKey = ruleTitleKey + "{0}.tip";
        for (int i = 0; i < _rulesTitle.Length; i++) {
            string[] contentArray = Language.GetArray(string.Format(rulesContentKey, i));
            _rules.Add(contentArray);
        }
    }

    /// <summary>
    /// Counts the titles plus all detail lines so the pool holds one item per line. For example,
    /// titles with 2, 0 and 4 details give 3 + 6 = 9. This runs once from OnInit, since _itemNum is
    /// only ever added to.
    /// </summary>
    private void SetDetailItemNum() {
        for (int i = 0; _rulesTitle != null && i < _rulesTitle.Length; i++) {
            string[] detail = (string[])_rules[i];
            if (detail != null && detail.Length > 0) {
                _itemNum += detail.Length;
            }
        }
        _itemNum += _rulesTitle.Length; //标题个数
    }

    protected override void OnInit() {
        base.OnInit();
        GetRules("FunProp.Protect.Rules.title");
        SetDetailItemNum();
        _detailPool = new ObjectPool(_detailItem, _itemNum);
        _closeBtn.onClick.AddListener(Close);
    }

    protected override void OnOpen(object openParams) {
        base.OnOpen(openParams);
        SetRulesContent();

    }

    /// <summary>
    /// The new container becomes _tempDeatil, and SetRulesContent parents the section's details
    /// under it, so it has to exist before those details are placed. Forced expansion is off, so
    /// the items keep their own sizes.
    /// </summary>
    private void CreateDeatilList() {
        _tempDeatil = new GameObject("detailList");
        _tempDeatil.transform.SetParent(_content.transform);
        _tempDeatil.transform.localScale = Vector3.one;
        _tempDeatil.transform.localPosition = Vector3.zero;
        VerticalLayoutGroup vGroup = _tempDeatil.AddComponent<VerticalLayoutGroup>();
        vGroup.spacing = 6;
        vGroup.childAlignment = TextAnchor.MiddleLeft;
        vGroup.childForceExpandWidth = false;
        vGroup.childForceExpandHeight = false;
        _detailList.Add(_tempDeatil);
    }

    private void SetRulesContent() {
        for (int i = 0; i < _rulesTitle.Length; i++) {
            GameObject title = _detailPool.Retrive();
            title.transform.SetParent(_content.transform);
            title.transform.localScale = Vector3.one;
            title.transform.localPosition = Vector3.zero;
            title.transform.Find("orderNum").gameObject.SetActive(false);
            title.transform.Find("detail").GetComponent<Text>().text = _rulesTitle[i];

            CreateDeatilList();
            if (i > _rules.Count || _rules[i] == null) continue;

            string[] detail = (string[])_rules[i];
            for (int j = 0; j < detail.Length; j++) {
                GameObject detailElemGO = _detailPool.Retrive();
                detailElemGO.transform.SetParent(_tempDeatil.transform);
                detailElemGO.transform.localScale = Vector3.one;
                detailElemGO.transform.localPosition = Vector3.zero;
                // In the first section, the first detail hides its number and counting starts at
                // 0, so details a, b, c show as unnumbered, 1, 2. Other sections count from 1.
                if (i == 0 && j == 0) {
                    detailElemGO.transform.Find("orderNum").gameObject.SetActive(false);
                }
                string orderNum = (j + 1).ToString();
                if (i == 0) {
                    orderNum = (j).ToString();
                }
                detailElemGO.transform.Find("orderNum/num").GetComponent<Text>().text = orderNum;
                detailElemGO.transform.Find("detail").GetComponent<Text>().text = detail[j];
            }
        }
    }

    private void OnDisable() {
        _detailPool.Recycle();
        foreach (var item in _detailList) {
            Destroy(item);
        }
    }

    protected override void OnWinDestroy() {
        _detailPool.Destroy();
        _detailPool = null;
    }
}
