/*
 * Reward popup shown after rating. Show loads the prefab once into a shared instance, then fills
 * in the reward amount and the icon for RatingController's reward type. Confirming hides it and
 * calls RatingController.GetReward, while closing only hides it; both hide paths send CloseWindow
 * before awaiting popup.Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
 
public class UIRatingReward : MonoBehaviour {

    static UIRatingReward mInstance;
    static GameAssetRequest requestMain;
    
    public Button CloseBtn;
    public Button SureBtn;
    
    public Image RewardIcon;
    public Text RewardText;

    Popup popup;
     

    private void Awake()
    {
        popup = GetComponent<Popup>();
        CloseBtn.onClick.AddListener(OnCloseBtn);
        SureBtn.onClick.AddListener(OnSureBtn);
    }
    public static void Show()
    {
        CoroutineProxy.Start(ShowCoroutine()); 
    }
    public static IEnumerator ShowCoroutine()
    {
        if(mInstance == null)
        {
            // Global.locked is held while the prefab loads and is instantiated, then cleared
            // before showing.
            Global.locked = true;
            yield return Initialize();
            Global.locked = false;
        }
        mInstance.ShowInternal();
    }
    public static IEnumerator Initialize()
    {
        if(mInstance == null)
        {
            requestMain = GameAssets.LoadAsync<GameObject>("Rating/UI_RatingReward");
            yield return requestMain;
            GameObject go = Instantiate(requestMain.asset as GameObject);
            go.name = "UI_RatingReward";
            mInstance = go.GetComponent<UIRatingReward>();
        }
    }

    void ShowInternal()
    {
        CoroutineProxy.Start(popup.Show());
        BackInfo backInfo = new BackInfo(name);
        // backInfo.close is set to the same hide method the buttons use.
        backInfo.close = OnBtnBackHide;
        EventCenter.Invoke("WindowChange", backInfo);
        // Amount and icon are read from RatingController on every show, so they reflect its
        // current reward.
        RewardText.text = RatingController.Instance.RewardNum.ToString();
        RewardIcon.sprite = Global.userData.GetUserPropertyData(RatingController.Instance.RewardType).IconSprite;
        RewardIcon.SetNativeSize();
    }

    void OnCloseBtn()
    {
        OnBtnBackHide();
    }

    void OnSureBtn()
    {
        OnBtnBackHide();
        // Hides first, then claims the reward through RatingController.
        RatingController.Instance.GetReward();
    }

    public void OnBtnBackHide()
    {
        if (mInstance != null)
        {
            CoroutineProxy.Start(HideInternal());
        }
    }
    public IEnumerator HideInternal()
    {
        // Does nothing when the popup is missing or already not visible.
        if (popup != null && popup.visible)
        {
            // notify before hide
            BackInfo backInfo = new BackInfo(name);
            EventCenter.Invoke("CloseWindow", backInfo);
            yield return popup.Hide();
        }
    }
}
