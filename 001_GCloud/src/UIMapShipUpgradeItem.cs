/*
 * Drives one entry in a ship upgrade list: it shows the upgrade cost and daily reward for one
 * level and picks a display status by comparing its own index with the current level and the
 * player's money. The owner sets the index with SetIndex and then calls RefreshShipData.
 * RefreshShipData derives the status and passes it to RefreshStatus, which updates the
 * backgrounds, the checkmark, icon greying and the cost color. Clicks are forwarded through
 * OnSelfClick with the item itself as the argument.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class UIMapShipUpgradeItem : MonoBehaviour
{
    [SerializeField]
    private Image _imageBackgroundValid;
    [SerializeField]
    private Image _imageBackgroundNormal;
    [SerializeField]
    private Text _textUpgradeConsume;
    [SerializeField]
    private Image _imageUpgradedChecker;
    [SerializeField]
    private Image[] _imageShipIconArr;
    [SerializeField]
    private Text _textFishProductCapacity;
    [SerializeField]
    private Text _textFishProductDayLabel;
    [SerializeField]
    private Button _buttonForClick;
    [SerializeField]
    private GameObject _objShipIconListRoot;
    [SerializeField]
    private GameObject _objProductRoot;

    private int _index;
    private MapIslandItemShipData _data;
    
    private UnityAction<UIMapShipUpgradeItem> _onSelfClick;
    
    public UnityAction<UIMapShipUpgradeItem> OnSelfClick
    {
        get { return _onSelfClick; }
        set { _onSelfClick = value; }
    }

    public UIMapShipUpgradeItemStatus Status
    {
        get; private set;
    }


	// Use this for initialization
	void Awake ()
	{
        var productFill = Language.GetText("Map.DailyMoneyForm");
        // Keeps the localized text from its first '/' onward, slash included; for "a/b" the label
        // becomes "/b".
        MapUtil.SetTextSafe(_textFishProductDayLabel, productFill.Substring(productFill.IndexOf('/')));

        // Starts as Invalid until ship data arrives.
        RefreshStatus(UIMapShipUpgradeItemStatus.Invalid);
	    MapUtil.AddButtonClickListenerSafe(_buttonForClick, OnButtonSelfClick);
    }

    void OnDestroy()
    {
        MapUtil.RemoveButtonClickListenerSafe(_buttonForClick, OnButtonSelfClick);
    }

    void OnButtonSelfClick()
    {
        if (OnSelfClick != null)
        {
            OnSelfClick(this);
        }
    }

    public void SetIndex(int index)
    {
        _index = index;
        if (_imageShipIconArr != null)
        {
            for (int i = 0; i < _imageShipIconArr.Length; i++)
            {
                // Only the icon whose position equals index is passed true; an index outside the
                // array passes false for every icon.
                MapUtil.SetGameObjectActiveStateSafe(i == index, _imageShipIconArr[i].gameObject);
            }
        }
    }

    public int GetIndex()
    {
        return _index;
    }

    void RefreshStatus(UIMapShipUpgradeItemStatus status)
    {
        Status = status;
        if (status == UIMapShipUpgradeItemStatus.Upgraded)
        {
            MapUtil.SetTextSafe(_textUpgradeConsume, string.Empty);
        }

        MapUtil.ToggleMutexUiObjectState(status == UIMapShipUpgradeItemStatus.ConditionSatisfy, _imageBackgroundValid.gameObject, _imageBackgroundNormal.gameObject);
        MapUtil.SetGameObjectActiveStateSafe(status == UIMapShipUpgradeItemStatus.Upgraded, _imageUpgradedChecker.gameObject);
        Utils.SetGreyStatusRecursively(_objShipIconListRoot, status != UIMapShipUpgradeItemStatus.BeyondIndex);

        // Cost text uses one color for Upgraded or ConditionSatisfy and another for every other
        // status.
        MapUtil.SetTextColorSafe(_textUpgradeConsume, (status != UIMapShipUpgradeItemStatus.Upgraded && status != UIMapShipUpgradeItemStatus.ConditionSatisfy)
            ? "3B63A0FF"
            : "FFF04BFF");
    }

    public void RefreshShipData(int level, MapIslandItemShipData data)
    {
        _data = data;
        if (_data == null)
        {
            MapUtil.SetTextSafe(_textUpgradeConsume, string.Empty);
            MapUtil.SetTextSafe(_textFishProductCapacity, string.Empty);
            RefreshStatus(UIMapShipUpgradeItemStatus.Invalid);
            return;
        }

        // A zero Money cost shows a fixed label instead of a formatted number.
        MapUtil.SetTextSafe(_textUpgradeConsume, _data.Money != 0 ? Utils.FormatNum(_data.Money) : "免费");
        MapUtil.SetTextSafe(_textFishProductCapacity, Utils.FormatNum(_data.Reward));

        var moneyProperty = Global.userData.Money;
        // Compares against _index from SetIndex, so that call must come first. With level 2,
        // indices 0 and 1 are Upgraded, index 2 depends on money, and index 3 onward is
        // BeyondIndex.
        if (_index <= level - 1)
        {
            RefreshStatus(UIMapShipUpgradeItemStatus.Upgraded);
        }
        else if (_index == level)
        {
            // Money equal to the cost counts as satisfied; only a strictly smaller amount gives
            // ConditionDissatisfy.
            RefreshStatus(moneyProperty.Value < _data.Money ? UIMapShipUpgradeItemStatus.ConditionDissatisfy : UIMapShipUpgradeItemStatus.ConditionSatisfy);
        }
        else
        {
            RefreshStatus(UIMapShipUpgradeItemStatus.BeyondIndex);
        }
    }
}
