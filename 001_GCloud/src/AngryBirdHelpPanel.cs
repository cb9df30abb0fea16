/*
 * Builds a help panel of rule sections from localized string arrays: one array of section titles,
 * plus, for each title index i, an array of rule lines under the key with i and ".tip" appended.
 * OnInit reads all the text once and sizes an object pool to hold every title and every line.
 * OnOpen fills the content: each title item sits directly under the content, followed by a new
 * vertical-layout container for that section's lines. OnDisable returns the items to the pool and
 * destroys the containers, so each open builds the list again from the same cached text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AngryBirdHelpPanel : UIWin
{
    [SerializeField]
    private GameObject _detailItem;
    [SerializeField]
    private GameObject _content;
    [SerializeField]
    private Button _closeBtn;

    /// <summary>
    /// Pool of _detailItem copies, used for both title rows and rule lines.
    /// </summary>
    private ObjectPool _detailPool;
    private List<GameObject> _detailList;
    private GameObject _tempDetail;

    /// <summary>
    /// One entry per title index, in title order; an entry can be null when its key has no array.
    /// </summary>
    private ArrayList _rules;
    private string[] _rulesTitle;

    /// <summary>
    /// Total pooled items needed. It is only added to, so it relies on SetDetailItemNum running
    /// once.
    /// </summary>
    private int _itemNum = 0;

    public AngryBirdHelpPanel()
    {
        _detailList = new List<GameObject>();
        this._rules = new ArrayList();
    }

    /// <summary>
    /// Builds keys such as the title key followed by "0.tip" and "1.tip", one for each title.
    /// </summary>
    private void GetRules(string ruleTitleKey)
    {
        this._rulesTitle = Language.GetArray(ruleTitleKey);
        string text = ruleTitleKey + "{0}.tip";
        for (int i = 0; i < this._rulesTitle.Length; i++)
        {
            string[] array = Language.GetArray(string.Format(text, i));
            this._rules.Add(array);
        }
    }

    /// <summary>
    /// Adds the line count of every section, then one per title. Example: 3 titles with 2, 0 and 4
    /// lines give 6 + 3 = 9.
    /// </summary>
    private void SetDetailItemNum()
    {
        int num = 0;
        while (this._rulesTitle != null && num < this._rulesTitle.Length)
        {
            string[] array = (string[])this._rules[num];
            if (array != null && array.Length > 0)
            {
                this._itemNum += array.Length;
            }
            num++;
        }
        this._itemNum += this._rulesTitle.Length;
    }

    protected override void OnInit()
    {
        base.OnInit();
        this.GetRules("AngryBird.help.ruleTitle");
        this.SetDetailItemNum();
        this._detailPool = new ObjectPool(this._detailItem, _itemNum,true);
        this._closeBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(this.Close));
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        this.SetRulesContent();
    }

    private void CreateDeatilList(int i)
    {
        // Stores the newest container in _tempDetail; the line loop in SetRulesContent parents
        // into it, so this must run before that loop.
        _tempDetail = new GameObject("detailList");
        _detailList.Add(_tempDetail);
        _tempDetail.transform.SetParent(_content.transform, true);
        _tempDetail.transform.localScale = Vector3.one;
        _tempDetail.transform.localPosition = Vector3.zero;
        VerticalLayoutGroup layout = _tempDetail.AddComponent<VerticalLayoutGroup>();
        // Lays out one section's lines top to bottom, 6 units apart, left-aligned at their own
        // sizes.
        layout.spacing = 6;
        layout.childAlignment = UnityEngine.TextAnchor.MiddleLeft;
        layout.childForceExpandWidth = false;
        layout.childForceExpandHeight = false;
    }

    private void SetRulesContent()
    {
        for (int i = 0; i < this._rulesTitle.Length; i++)
        {
            GameObject gameObject = this._detailPool.Retrive();
            gameObject.transform.SetParent(this._content.transform, true);
            gameObject.transform.localScale = Vector3.one;
            gameObject.transform.localPosition = Vector3.zero;
            // Title rows hide the order number; rule lines turn it back on.
            gameObject.transform.Find("orderNum").gameObject.SetActive(false);
            gameObject.transform.Find("detail").GetComponent<Text>().text = this._rulesTitle[i];

            CreateDeatilList(i);


            if (i <= this._rules.Count && this._rules[i] != null)
            {
                string[] array = (string[])this._rules[i];
                for (int j = 0; j < array.Length; j++)
                {
                    gameObject = this._detailPool.Retrive();
                    gameObject.transform.SetParent(_tempDetail.transform);
                    gameObject.transform.localScale = Vector3.one;
                    gameObject.transform.localPosition = Vector3.zero;

                    gameObject.transform.Find("orderNum").gameObject.SetActive(true);
                    // Lines are numbered from 1 within their section.
                    gameObject.transform.Find("orderNum/num").GetComponent<Text>().text = (j + 1).ToString();
                    string text = array[j];
                    // Section index 1 shows its lines without numbers.
                    if (i == 1)
                    {
                        gameObject.transform.Find("orderNum").gameObject.SetActive(false);
                    }
                    if (i == 1 && j == 0)
                    {
                        // Fills placeholders {0} and {1} in that section's first line with the
                        // activity start and finish times.
                        text = string.Format(text, AngryBirdContext.Instance.data.startTime, AngryBirdContext.Instance.data.finishTime);
                    }
                    gameObject.transform.Find("detail").GetComponent<Text>().text = text;
                }
            }
        }
    }

    private void OnDisable()
    {
        // Pooled items go back to the pool, but the per-section containers are destroyed, because
        // CreateDeatilList makes new ones on every open.
        this._detailPool.Recycle();
        foreach (GameObject each in _detailList)
        {
            GameObject.Destroy(each);
        }
        _detailList.Clear();
    }

    protected override void OnWinDestroy()
    {
        // Releases the pool when the window itself is destroyed; OnDisable only recycles it.
        this._detailPool.Destroy();
        this._detailPool = null;
    }
}
