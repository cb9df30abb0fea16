/*
 * Drives the union main panel. It shows the player's own union header and switches between three
 * tabs: own union, tasks and union war. It keeps the task and member-application red dots in step
 * with UnionManager, and it can pop up a weekly rank tip. Awake wires the buttons and EventCenter
 * listeners, which OnDestroy removes again. InitData picks the tab and starts a request chain:
 * union info arrives first and fills the header, and only then is member data fetched and the chat
 * shown. Closing plays the cloud cover before the panel hides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class UIUnionPanel : UnionUIBase
{
    public GameObject Container;
    public GameObject UnionWar;

    public Button CloseBtn;

    public TabGroup tabGroup;

    public Image FlagImage;
    public Text NameLabel;
    public Text RankLabel;
    public Text StarLabel;
    public Text MemberLabel;
    public Text TaskLabel;

    public Sprite[] TaskShowSprites;
    public Image TaskImage;

    public GameObject ChatTips;
    public Text ChatTipsLabel;
    public Text ContriLabel;
    public Button CloseChatTipBtn;

    public UIUnionChat unionChat;

    public UIUnionTaskPanel unionTask;

    public GameObject MyUnion;

    public Button MemberButton;
    public Button RankButton;

    public GameObject RedTaskObj;
    public GameObject RedMemberObj;
    /// <summary>
    /// Latest task-reward red state, recorded even while the task tab keeps the marker hidden.
    /// </summary>
    bool isRedTask = false;

    /// <summary>
    /// Sub-tab handed to unionTask.Show when the task tab opens; it comes from the second InitData
    /// argument.
    /// </summary>
    int taskTabIndex = 0;

    /// <summary>
    /// Listeners are registered before the first refresh calls. The panel then starts on tab 0 with
    /// a blank header until union data arrives.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        CloseBtn.onClick.AddListener(OnCloseBtn);
        RankButton.onClick.AddListener(OnRankBtton);
        CloseChatTipBtn.onClick.AddListener(OnChatTipClose);
        MemberButton.onClick.AddListener(OnMememberClick);

        ChatTips.gameObject.SetActive(false);
        UnionWar.gameObject.SetActive(false);

        tabGroup.onChanged = OnTabChange;
        EventCenter.AddListener("UnionModify", OnUnionModify);
        EventCenter.AddListener("UnionCanReward", OnSetRedTask);
        EventCenter.AddListener("UnionInfoUpdate", OnUnionModify);
        EventCenter.AddListener("UnionRed", OnUnionRed);
        EventCenter.AddListener("UnionDinerIndexUpdate", OnDinnerIndexUpdate);
        EventCenter.AddListener("ToUnionPanel", ToUnionPanel);
        EventCenter.AddListener("UnionMemberCountchange", OnMemberCountChange);
        OnSetRedTask();
        ResetData();
        OnTabChange(0);
        OnSetRedMember();
    }

    void ToUnionPanel(System.Object obj)
    {
        // The event payload must be a boxed int tab index.
        int index = (int)obj;
        tabGroup.SelectedIndex = index;
    }

    void OnUnionRed(System.Object obj)
    {
        // The payload is a Hashtable with an int "type" and a bool "show". Type 4 drives the
        // member-application dot, type 1 drives the task dot, and other types are ignored.
        Hashtable table = (Hashtable)obj;
        if ((int)table["type"] == 4)
        {
            OnSetRedMember(table["show"]);
        }
        else if ((int)table["type"] == 1)
        {
            OnSetRedTask(table["show"]);
        }
    }

    /// <summary>
    /// With no argument the state is read from the red controller's ApplyMessage entry; otherwise
    /// the passed bool is used.
    /// </summary>
    void OnSetRedMember(System.Object obj = null)
    {
        if (obj == null)
            RedMemberObj.SetActive(UnionManager.Instance.RedController.GetUnionRedByType(UnionRedType.ApplyMessage));
        else
            RedMemberObj.SetActive((bool)obj);
    }

    void OnSetRedTask(System.Object obj = null)
    {
        isRedTask = obj != null ? (bool)obj: UnionManager.Instance.RedController.GetUnionRedByType(UnionRedType.TaskReward);
        // While the task tab is open the marker stays hidden, because TaskTab clears it when that
        // tab is entered.
        if (tabGroup.SelectedIndex == 1)
        {
            return;
        }
        RedTaskObj.SetActive(isRedTask);
    }

    void OnRankBtton()
    {
        UnionUIManager.GetInstance().Load(UnionUIName.UnionRankPanel);
    }

    /// <summary>
    /// Tab 1 opens the task view and clears its red dot; any other tab resets the task view's data.
    /// </summary>
    void OnTabChange(int index)
    {
        RouteTab(index);
        if (index == 1)
        {
            TaskTab();
        }
        else
        {
            unionTask.ResetData();
        }
    }

    void TaskTab()
    {
        RedTaskObj.SetActive(false);
        unionTask.Show(taskTabIndex);
        // Clearing TaskReward in the controller makes a later argument-less OnSetRedTask read
        // false.
        UnionManager.Instance.RedController.AddRed(UnionRedType.TaskReward,false);
        isRedTask = false;
    }

    /// <summary>
    /// MyUnion and UnionWar are toggled for tabs 0 and 2, and unionTask.Hide receives whether tab 1
    /// is the selected one.
    /// </summary>
    void RouteTab(int index)
    {
        MyUnion.gameObject.SetActive(index == 0);
        unionTask.Hide(index == 1);
        UnionWar.SetActive(index == 2);
    }

   
    /// <summary>
    /// args[0] selects the tab and args[1] the task sub-tab. With only args[0], taskTabIndex keeps
    /// its previous value; with no args, both fall back to 0.
    /// </summary>
    public override void InitData(params object[] args)
    {
        base.InitData(args);
        SetBackInfo(OnCloseBtn);
        StartCoroutine(CloseCloud());
        int index = 0;
        if (args != null && args.Length > 0)
        {
            index = (int)args[0];
            if (args.Length > 1)
            {
                taskTabIndex = (int)args[1];
            }
        }
        else
        {
            index = 0;
            taskTabIndex = 0;
        }
        tabGroup.SelectedIndex = index;

        // The header fill and member loading happen in the response callbacks, so nothing after
        // this line waits for them.
        UnionRequest.GetUnionInfoRequest(UnionManager.Instance.UnionId, OnUpdateMyUnion);

        // Opening the panel clears the SystemMssage red state.
        UnionManager.Instance.RedController.AddRed(UnionRedType.SystemMssage,false);

        GetTopRankInfo();
        // Yesterday's dinner result is requested only when the manager marks a back reward as
        // claimable.
        if (UnionManager.Instance.CanGetBackReward)
        {
            UnionRequest.UnionYesterDayDinnerRequest(BackRewardCall);
        }
    }

    IEnumerator CloseCloud()
    {
        // The cloud stays up for half a second, then it is hidden and the global lock is released.
        yield return new WaitForSeconds(0.5f);
        Global.camera.cloud.Hide();
        Global.locked = false;
    }

    void OnUpdateMyUnion(JsonData json)
    {
        JsonData data = JsonUtils.GetJson(json, "data");
        UnionManager.Instance.SetMyUninInfoData(data);
        SetData();

        // Member data is requested only after the union info is stored, so the chat shown next
        // sees both.
        UnionRequest.GetUnionMemberInfoRequest(UnionManager.Instance.UnionId, UpdataUnionInfoMemberData);
    }

    void UpdataUnionInfoMemberData(JsonData json)
    {
        UnionManager.Instance.UnionData.SetMemberData(json);
        unionChat.Show(this);
        ContriLabel.text = UnionManager.Instance.UnionData.ContributeDay.ToString();
    }

    void BackRewardCall(JsonData json)
    {
        int maxDnLevel = JsonUtils.GetInt(json, "dnLevel", 0);
        UnionManager.Instance.YesterDayMaxDinner = maxDnLevel;
        int level = JsonUtils.GetInt(json, "level", 0);
        // dnLevel is stored either way. The reward popup opens only when it is higher than level:
        // for example, dnLevel 3 and level 1 open it, while equal values do not.
        if (maxDnLevel > level)
        {
            UnionUIManager.GetInstance().Load(UnionUIName.UnionBackReward, json);
        }
    }

    void GetTopRankInfo()
    {
        // The tip appears at most once per week value. The week is saved before the request is
        // sent, so a response that shows nothing is not retried that week.
        string nowStr = UnionManager.Instance.WeekOfYear;
        string str = PlayerPrefs.GetString("WeekOfYear");
        if (str.Equals(nowStr))
        {
            return;
        }
        PlayerPrefs.SetString("WeekOfYear", nowStr);
        UnionRequest.UnionpastRankRequest(UnionManager.Instance.UnionId, ShowTopRankInfo);
    }

    void ShowTopRankInfo(JsonData json)
    {
        int ctbRank, starRank;
        ctbRank = JsonUtils.GetInt(json, "ctb", 0);
        starRank = JsonUtils.GetInt(json, "star", 0);

        string str = string.Empty;
        // A rank of 0 or below means unranked, and nothing is shown. When both ranks are 300 or
        // better, the combined text is used. When only one is, the single text shows that rank:
        // ctb 120 with star 450 gives topCtb1 with 120. Otherwise a rank from 301 to 10000 picks a
        // second-tier text by comparing the two ranks.
        if (ctbRank <= 0 || starRank <= 0)
        {
            return;
        }
        else if (ctbRank <= 300 && starRank <= 300)
        {
            str = string.Format(Language.GetText("UI.union.rank.top"), starRank, ctbRank);
        }
        else if (ctbRank <= 300 || starRank <= 300)
        {
            if (ctbRank <= 300)
            {
                str = string.Format(Language.GetText("UI.union.rank.topCtb1"), ctbRank);
            }
            else if (starRank <= 300)
            {
                str = string.Format(Language.GetText("UI.union.rank.topStar1"), starRank);
            }
        }
        else if ((ctbRank <= 10000 && ctbRank > 300) || (starRank <= 10000 && starRank > 300))
        {
            if (ctbRank < starRank)
            {
                str = string.Format(Language.GetText("UI.union.rank.topStar2"), starRank);
            }
            else
            {
                str = string.Format(Language.GetText("UI.union.rank.topCtb2"), ctbRank);
            }
        }
        else
        {
            // Both ranks above 10000 reuse the "top" text with the star and contribution ranks.
            str = string.Format(Language.GetText("UI.union.rank.top"), starRank, ctbRank);
        }

        ChatTipsLabel.text = str;
        ChatTips.SetActive(true);
    }

    void ResetData()
    {
        // Blanks the header and sets the default flag, so no stale values show before the info
        // request returns.
        FlagImage.sprite = UnionManager.Instance.Utils.GetUnionFlage(UnionDefine.UnionDefaultFlag);
        NameLabel.text = string.Empty;
        StarLabel.text = string.Empty;
        MemberLabel.text = string.Empty;
        RankLabel.text = string.Format(Language.GetText("UI.union.member.rank"), string.Empty);
    }

    void OnMemberCountChange(System.Object obj)
    {
        UnionInfoData data = UnionManager.Instance.UnionData.GetMyUnionData();
        // Updates only the member count and leaves the rest of the header untouched.
        MemberLabel.text = string.Format("{0}/{1}", data.CurrentMeberNum, data.MaxMemberNum); ;
    }


    void SetData()
    {
        UnionInfoData data = UnionManager.Instance.UnionData.GetMyUnionData();
        // Without stored union data the header keeps its current contents.
        if (data == null)
        {
            return;
        }
        FlagImage.sprite = UnionManager.Instance.Utils.GetUnionFlage(data.Flag);
        NameLabel.text = data.Name;
        StarLabel.text = data.TotalStars.ToString();
        MemberLabel.text = string.Format("{0}/{1}", data.CurrentMeberNum, data.MaxMemberNum);
        // A Rank of -1 is shown as "10000+".
        if (data.Rank == -1)
        {
            RankLabel.text = string.Format(Language.GetText("UI.union.member.rank"), "10000+");
        }
        else
        {
            RankLabel.text = string.Format(Language.GetText("UI.union.member.rank"), data.Rank);
        }
        // The dinner level also drives the task label and task image.
        OnDinnerIndexUpdate(data.DnLevel);
    }

    public void OnCloseBtn()
    {
        // The rank tip is hidden before the cloud transition starts.
        OnChatTipClose();
        StartCoroutine(HidePanel());
    }

    IEnumerator HidePanel()
    {
        // The panel hides only after the cloud cover has finished showing, and
        // UnionManager.OnLoadFinish runs in between.
        yield return Global.camera.cloud.Show();
        UnionManager.Instance.OnLoadFinish();

        Hiding();
    }


    void OnChatTipClose()
    {
        ChatTips.SetActive(false);
    }

    void OnUnionModify(System.Object obj)
    {
        SetData();
    }

    void OnMememberClick()
    {
        UnionUIManager.GetInstance().Load(UnionUIName.UnionInfoPanel, UnionManager.Instance.UnionData.GetMyUnionData());
    }

    void OnDinnerIndexUpdate(System.Object obj)
    {
        if (obj == null)
        {
            return;
        }
        // The payload is a boxed int. For example, 2 shows "2/3" and, when at least three sprites
        // exist, TaskShowSprites[2]. Values past the array's end update only the text.
        int index = (int)obj;
        TaskLabel.text = string.Format("{0}/3", index);
        if (index >= TaskShowSprites.Length)
        {
            return;
        }
        TaskImage.sprite = TaskShowSprites[index];
    }

    public override void OnDestroy()
    {
        // Each listener added in Awake is removed here with the same handler, so a destroyed panel
        // no longer receives these events.
        EventCenter.RemoveListener("UnionModify", OnUnionModify);
        EventCenter.RemoveListener("UnionCanReward", OnSetRedTask);
        EventCenter.RemoveListener("UnionInfoUpdate", OnUnionModify);
        EventCenter.RemoveListener("UnionRed", OnUnionRed);
        EventCenter.RemoveListener("UnionDinerIndexUpdate", OnDinnerIndexUpdate);
        EventCenter.RemoveListener("ToUnionPanel", ToUnionPanel);
        EventCenter.RemoveListener("UnionMemberCountchange", OnMemberCountChange);
        base.OnDestroy();
    }
}
