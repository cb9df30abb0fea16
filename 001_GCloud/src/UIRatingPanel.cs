/*
 * Star rating popup. Show queues a shared GameTask that, once the camera is in play or island mode
 * and the game is not busy, loads the panel prefab once and shows it. Tapping a star lights that
 * many star images; confirming posts the count to the server, whose return code decides between
 * RatingController, a feedback panel or a tip. Closing completes the task, and regaining app focus
 * after a five-star pick hides the panel and opens the reward.
 */
using UnityEngine.UI;
using System.Collections;
using UnityEngine;
using LitJson;

public class UIRatingPanel : MonoBehaviour {

    static UIRatingPanel mInstance;
    static GameAssetRequest requestMain;
    public Button CloseBtn;
    public Button SureBtn;
    public Language SureBtnText;
    public Button[] StarBtns;
    public Image[] StarImages;
    static GameTask task;

    Popup popup;

    int currentSelectStarNum;
    private void Awake()
    {
        popup= GetComponent<Popup>();
        CloseBtn.onClick.AddListener(OnCloseBtn);
        SureBtn.onClick.AddListener(OnSureBtn);

        for (int i = 0; i < StarBtns.Length; i++)
        {
            EventTriggerListener.Get(StarBtns[i].gameObject).onClick = OnStarBtn;
            // Buttons are renamed 1..N so that OnStarBtn can read the star count back from the
            // name.
            StarBtns[i].gameObject.name = (i + 1).ToString(); 
        }
    }
    public static void Show()
    {
        // The task is built once and reused on later calls; its predicate gates when the show
        // coroutine actually starts.
        task = task ?? new GameTask(() =>
        {
            CoroutineProxy.Start(ShowCoroutine());
            
        }, 0, ShowPredicate);
        task.Invoke();
    }
    static bool ShowPredicate()
    {
        return Global.camera.isPlayOrIsland && !Global.busy;
    }
    public static IEnumerator ShowCoroutine()
    {
        if (mInstance == null)
        {
            Global.locked = true;
            yield return Initialize();
            Global.locked = false;
        }
        mInstance.ShowInternal();
    }
    public static IEnumerator Initialize()
    {
        if (mInstance == null)
        {

            requestMain = GameAssets.LoadAsync<GameObject>("Rating/UI_RatingPanel");
            yield return requestMain;
            GameObject go = Instantiate(requestMain.asset as GameObject);
            go.name = "UI_RatingPanel";
            mInstance = go.GetComponent<UIRatingPanel>();
        }
    }
    void ShowInternal()
    {
        CoroutineProxy.Start(popup.Show());
        BackInfo backInfo = new BackInfo(name);
        backInfo.close = OnBtnBackHide;
        EventCenter.Invoke("WindowChange", backInfo);
        // Each show resets the selection to zero stars with all star images hidden, and sets the
        // confirm button's grey status to false; a star tap sets it to true.
        currentSelectStarNum = 0;
        for(int i = 0; i < StarBtns.Length; i++)
        {
            StarImages[i].gameObject.SetActive(false);
        }
        Utils.SetImageGreyStatus(SureBtn.gameObject, false);
    }
    public IEnumerator HideInternal()
    {
        // Skips hiding when the popup is missing or not visible.
        if (popup != null && popup.visible)
        {
            // notify before hide
            BackInfo backInfo = new BackInfo(name);
            EventCenter.Invoke("CloseWindow", backInfo);
            yield return popup.Hide();
        }
    }

    //隐藏界面
    void OnCloseBtn()
    {
        OnBtnBackHide();
        // Close also completes the shared task, which the other hide paths do not.
        task.Complete();
    }
    //点击确认
    void OnSureBtn()
    {
        //为0星时，不弹选择窗
        if (currentSelectStarNum == 0)
        {
            TopTip.Show(Language.GetText("UI.rating.tip4"));
            return;
        }
        ReportRatingData();
    }
	//选择星星等级
    void OnStarBtn(GameObject go)
    {
        // Example: tapping the third button parses "3", so StarImages 0 through 2 become active
        // and the rest are hidden.
        int num = int.Parse(go.name);
        currentSelectStarNum = num;
        for (int i = 0; i < StarBtns.Length; i++)
        {
            StarImages[i].gameObject.SetActive(i <= num-1);
        }

        Utils.SetImageGreyStatus(SureBtn.gameObject, true);

     
    }
    //上传服务器
    void ReportRatingData()
    {
        WWWForm form = new WWWForm();
        form.AddField("mark", currentSelectStarNum);
        // Posts the selected count as the mark field. A ret of 0 hands the reply and the count to
        // RatingController without hiding here, while every other code hides the panel.
        HTTP.Submit("markReward/reward", form, json =>
        {
            //获取服务器返回数据
            int ret = JsonUtils.GetRequestRet(json);
			// 0 正常保存数据  1没有五星评论 2已领取过奖励
            if (ret == 0)
            {
                RatingController.Instance.Skip(json, currentSelectStarNum);
            }
            else if (ret == 1)
            {
                UIRatingFeedback.Show();
                OnBtnBackHide();
            }
            else if (ret == 2)
            {
                TopTip.Show(Language.GetText("ui.rating.finish.tips"));
                OnBtnBackHide(); 
            }
            else 
            {
                NetUtils.BadNetwork();
                OnBtnBackHide();
            }
        });
    }

    private void OnApplicationFocus(bool isOnFocus)
    {
        // Five stars is the only selection that triggers this; the panel hides before
        // RatingController.OpenReward runs.
        if (isOnFocus && currentSelectStarNum == 5)
        {
            OnBtnBackHide();
            RatingController.Instance.OpenReward();
        }
    } 
    public void OnBtnBackHide()
    {
        if (mInstance != null)
        {
            CoroutineProxy.Start(HideInternal());
        }
    }
} 
