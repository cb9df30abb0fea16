/*
 * Runs the first-purchase popup. Show loads the window prefab once, records whether it was opened
 * from the activity center, and starts showPanel, which plays the popup, registers it for back
 * navigation and fills the price and reward texts once payment data arrives. Update refreshes the
 * countdown from the shared FirstPayModel, the buy button passes the stored shop item to
 * PayController, and OnSuccess closes the window and marks the offer done. Logout clears the
 * model's static state so the next session evaluates it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIFirstPay : MonoBehaviour
{
    [SerializeField]
    Text buttonPrice;

    [SerializeField]
    Image itemImg;
    [SerializeField]
    Text _leftTime;

    [SerializeField]
    private Sprite itemSp;
    [SerializeField]
    Text[] itemNum;

    static GameAssetRequest request;
    public static UIFirstPay mInstance;
    public static Popup popUp;
    static UnityAction _onClose;
    static bool isIniting;

    static FirstPayModel mModel;
	public static bool hasOpenFromAct{// 来自活动中心
		get{
			if(mInstance == null) return true;
			return mInstance._hasOpenFormAct;
		}
	}
	bool _hasOpenFormAct;

    public GameObject loading;

    ShopListItem shopData;

    public static FirstPayModel model
    {
        get
        {
            if (mModel == null) mModel = new FirstPayModel();
            return mModel;
        }
    }
    void Awake()
    {
        EventCenter.AddListener("Logout", OnLogout);
    }
    public static IEnumerator Show(ShopType source, bool isFromActCenter, UnityAction onClose = null)
    {
        // isIniting stops a second Show from starting another load while the prefab is still
        // loading; Global.locked is held until the panel coroutine has started.
        if (model.needShow && !isIniting)
        {
            Global.locked = true;
            if (mInstance == null)
	        {
                isIniting = true;
                request = GameAssets.LoadAsync<GameObject>("FirstPay/UI_FirstPay");
	            yield return request;
				var go = Instantiate (request.asset as GameObject);
				mInstance = go.GetComponent<UIFirstPay>();
                isIniting = false;
	        }
			if (isFromActCenter) {
				ReportOpen ();
				mInstance._hasOpenFormAct = true;
			}
		    // The close callback is replaced on every Show, so only the latest caller is notified.
		    _onClose = null;
            if (onClose != null) 
            {
                _onClose = onClose;
            }
	        CoroutineProxy.Start(mInstance.showPanel(source));
        	Global.locked = false;
		}
		
    }

    IEnumerator showPanel(ShopType source)
    {
        popUp = transform.GetComponent<Popup>();
        CoroutineProxy.Start(ShowAni());
        EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "firstPay", "done", false, "show", true, "notice", !UIFirstPay.hasOpenFromAct));
        BackInfo backInfo = new BackInfo(mInstance.name);
        backInfo.close = CloseBtnDelegate;
        EventCenter.Invoke("WindowChange", backInfo);
        loading.SetActive(true);
        // Polls once per frame, with the loading indicator on, until the official payment data has
        // arrived.
        while (!PaymentData.IsDataBack("official"))
        {
            yield return 0;
        }
        loading.SetActive(false);
        List<ShopListItem> listItems = null;
        listItems = PaymentData.GetItemList("other");
        // Only the first item of buy type FirstPay in the "other" list is used; if there is none,
        // the texts stay unchanged and shopData stays null.
        foreach (var item in listItems)
        {
            if (item.buyType == ShopType.FirstPay)
            {
                shopData = item;
                string price = item.price;
                buttonPrice.text = string.Format(Language.GetText("UI.Shop.diamondPrice"), price);
                itemNum[0].text = Utils.ShortenMoney(item.buyMoney, false);
                itemNum[1].text = item.buyTili.ToString();
                itemNum[2].text = Language.GetText("Pet.name3");
                itemImg.sprite =itemSp;
                itemImg.SetNativeSize();
                break;
            }
        }
    }

    IEnumerator ShowAni()
    {
        yield return popUp.Show();
    }

    /// <summary>
    /// The countdown text is refreshed only on frames whose count is a multiple of 19, not on every
    /// frame.
    /// </summary>
    void Update()
    {
        // 倒计时变化
        if (Time.frameCount % 19 == 0)
        {
            timeDisplay(model.time);
        }
    }

    void timeDisplay(int time)
    {
        // Negative time shows as 00:00:00, and hours come from TimeSpan.Hours, so 3725 seconds
        // reads 01:02:05.
        var c = new TimeSpan(0, 0, Mathf.Max(0, time));
        _leftTime.text = string.Format("{0:00}:{1:00}:{2:00}", c.Hours, c.Minutes, c.Seconds);
    }

    public void HidePanel()
    {
        BackInfo backInfo = new BackInfo(mInstance.name);
        backInfo.isCleanList = true;
        EventCenter.Invoke("CloseWindow", backInfo);
        StartCoroutine(popUp.Hide());
       
    }
    public void CloseBtnDelegate()
    {
        HidePanel ();
        // The close callback fires at most once and is then cleared.
        if (_onClose != null)
        {
            _onClose();
            _onClose = null;
        }
    }

    void OnLogout(object obj)
    {
        // Resetting timeOver to 0 makes the next needShow check reload the expiry from storage.
        FirstPayModel.timeOver = 0;
        FirstPayModel.canShow = false;
        mModel = null;
    }


    static void ReportOpen() {
		
		WWWForm form = new WWWForm ();
		form.AddField ("type", "firstPay");
		form.AddField ("subType", "firstPay");
		HTTP.Submit ("report/unity/", form);
	}

    public void BuyDelegate()
    {

        PayController.Pay(shopData, "action", "firstPay");
    }

    public static void OnSuccess()
    {
        // The popup is hidden and removed from the window list only if it is showing; the activity
        // entry is marked done and canShow is cleared either way.
        if (popUp != null && popUp.visible)
        {
            CoroutineProxy.Start(popUp.Hide());
            BackInfo backInfo = new BackInfo(mInstance.name);
            backInfo.isCleanList = true;
            EventCenter.Invoke("CloseWindow", backInfo);
        }
        EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "firstPay", "done", true, "notice", false));
        FirstPayModel.canShow = false;
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("Logout", OnLogout);
        mInstance = null;
        request.Unload();
    }
}
