using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TradeTimes : MonoBehaviour
{
    [SerializeField]
    private Button minus;
    [SerializeField]
    private Button plus;
    [SerializeField]
    private Text num;
    public int times { get; private set; }
    private ShopListItem _item;
    private Action<int> _CostChange;

#if XLUA
    public TradeTimes()
        : base()
    {
    }
#endif
    private void Awake()
    {
        minus.onClick.AddListener(OnBtnMinusClick);
        plus.onClick.AddListener(OnBtnPlusClick);
    }

    public void Init(ShopListItem item,Action<int> costChangeCallBack)
    {
        _item = item;
        _CostChange = costChangeCallBack;
        times = 1;
        SetBtnStatus();
    }

    private void SetBtnStatus()
    {
        if (_item == null)
            return;
        Utils.SetButtonLocked(minus, times <= 1);
        Utils.SetImageGreyStatus(plus.gameObject, (times + (NeedPlus10Times ? 10 : 1)) * _item.buyNum < 100000);
        num.text = (times*_item.buyNum).ToString();
        if (_CostChange != null) _CostChange(int.Parse(_item.price)*times);
    }

    private bool NeedPlus10Times { get { return (_item.subItem.Equals("fish")) && times >= 10; } }

    public void OnBtnMinusClick()
    {
        if (_item.subItem.Equals("fish") && times > 10)
            times -= 10;
        else
            times -= 1;
        SetBtnStatus();
    }

    public void OnBtnPlusClick()
    {
        if ((times + (NeedPlus10Times ? 10 : 1)) * _item.buyNum >= 100000)
        {
            TopTip.Show(Language.GetText("Quickpay.prop.limit"));
            return;
        }
        if (NeedPlus10Times) times += 10;
        else times += 1;
        SetBtnStatus();
    }
}
