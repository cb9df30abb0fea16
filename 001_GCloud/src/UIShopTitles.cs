/*
 * Shows the player's money, spin energy and diamond counts in the shop header: all three are
 * refreshed on enable, while money and diamonds also update from change events.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using XLua;

[Hotfix]
public class UIShopTitles : MonoBehaviour
{
    public GameObject money;
    private Text txtMoney;
    public GameObject spin;
    private Text txtSpin;

    public GameObject diamond;
    private Text txtDiamond;

    private void Awake()
    {
        // GetComponentInChildren returns the first Text it finds, and that can be on the object
        // itself.
        txtMoney = money.GetComponentInChildren<Text>();
        txtSpin = spin.GetComponentInChildren<Text>();
        txtDiamond = diamond.GetComponentInChildren<Text>();
        // Listeners are added in Awake and removed only in OnDestroy, so updates still arrive
        // while the header is disabled.
        EventCenter.AddListener("MoneyChanged", new UnityAction<object>(OnMoneyChanged));
        EventCenter.AddListener("DiamondChanged", new UnityAction<object>(OnDiamondChanged));
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("MoneyChanged", new UnityAction<object>(OnMoneyChanged));
        EventCenter.RemoveListener("DiamondChanged", new UnityAction<object>(OnDiamondChanged));
    }


    private void OnMoneyChanged(object obj)
    {
        txtMoney.text = Utils.FormatNum(Global.userData.Money.Value);
    }

    private void OnDiamondChanged(object obj)
    {
        txtDiamond.text = Utils.FormatNum((long)Global.userData.Diamond.Value);
    }

    private void OnEnable()
    {
        spin.SetActive(true);
        // Spin energy has no change listener here, so this text refreshes only when the header is
        // enabled again.
        txtSpin.text = Global.wheelData.energy.ToString();

        money.SetActive(true);
        txtMoney.text = Utils.FormatNum(Global.userData.Money.Value);

        diamond.SetActive(true);
        txtDiamond.text = Utils.FormatNum((long)Global.userData.Diamond.Value);
    }
}
