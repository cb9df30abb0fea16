/*
 * Builds the flag picker grid once in Awake. When a tile is clicked, it moves the selected
 * background to that tile, broadcasts its flag number as UnionFlagChange and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class UIUnionFlagPanel : UnionUIBase
{
    public GameObject PrefabFlagItem;
    public Transform FlagContainer;
    public Button CloseBtn;
    /// <summary>
    /// 用于保存当前选中的item，以便于取消选中
    /// </summary>
    private UIUnionFlagItem _currentSelectFlagItem;

    public override void Awake()
    {
        base.Awake();
        CloseBtn.onClick.AddListener(OnCloseBtn);

        Init();
    }

    /// <summary>
    /// 初始化容器内容
    /// </summary>
    public void Init()
    {
        for (int i = 0, imax = Config.UnionFlagCount; i < imax; i++)
        {
            var _item = UIUnionFlagItem.Instantiate(PrefabFlagItem);//实例化一个item
            _item.name = i.ToString();
            UIUnionFlagItem item = _item.GetComponent<UIUnionFlagItem>();
            // Tiles are named from 0 but carry flag numbers from 1, so the last flag equals
            // Config.UnionFlagCount.
            item.SetFlagImage(i + 1, ClickFlagItemCallBack);
            _item.transform.SetParent(FlagContainer, false);
        }
    }

    public void ClickFlagItemCallBack(UIUnionFlagItem item)
    {
        // Null before the first click; otherwise the previous tile is reset to the unselected
        // background.
        if (_currentSelectFlagItem != null)
        {
            _currentSelectFlagItem.SetFlageBg(false);
        }
        _currentSelectFlagItem = item;
        item.SetFlageBg(true);
        EventCenter.Invoke("UnionFlagChange", item.Flag);
        OnCloseBtn();
    }

    public void OnCloseBtn()
    {
        Hiding();
    }
}
