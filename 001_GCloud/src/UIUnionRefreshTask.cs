/*
 * Confirms a union task refresh that costs diamonds. InitData shows the cost and the current
 * balance, and the balance is updated through the DiamondChanged event. Pressing refresh either
 * opens the payment prompt when the balance is too low or sends the request. On success the
 * callback shows a tip, closes the panel and broadcasts RefreshUnionTask with the server response.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UIUnionRefreshTask : UnionUIBase
{

    public Text RefreshNeedNum;
    public Button CloseBtn;
    public Button RefreshBtn;
    public Text DiamondTexd;
    
    public override void Awake()
    {
        base.Awake();
        CloseBtn.onClick.AddListener(OnCloseBtn);
        RefreshBtn.onClick.AddListener(OnRefresh);
    }

    void OnEnable()
    {
        EventCenter.AddListener("DiamondChanged", SetDiamondText);
    }

    private void OnRefresh()
    {
        // A balance below the cost opens the payment prompt for the full cost and sends no
        // request.
        if(Global.userData.Diamond.Value< UnionDefine.UpdateTaskNeedDiamandNum)
        {
            UIPayVerify.Show(UnionDefine.UpdateTaskNeedDiamandNum, "family", string.Empty);
            return;
        }
        UnionRequest.UnionUpdateTaskRequest(Global.userData.uid, OnRefreshCallBack);
    }

    void SetDiamondText(object obj)
    {
        DiamondTexd.text = Global.userData.Diamond.Value.ToString();
    }

    private void OnRefreshCallBack(JsonData json)
    {
        TopTip.Show(Language.GetText("ui.union.task.updateSucce"), 2f, null);
        OnCloseBtn();
        EventCenter.Invoke("RefreshUnionTask", json);
    }

    public override void InitData(params object[] args)
    {
        base.InitData(args);
        SetBackInfo(OnCloseBtn);
        RefreshNeedNum.text = UnionDefine.UpdateTaskNeedDiamandNum.ToString();
        SetDiamondText(null);
    }

    public void OnCloseBtn()
    {
        Hiding();
    }


    public override void OnDestroy()
    {
        base.OnDestroy();
        // Pairs with the listener added in OnEnable.
        EventCenter.RemoveListener("DiamondChanged", SetDiamondText);
    }
}
