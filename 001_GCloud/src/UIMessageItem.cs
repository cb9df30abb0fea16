/*
 * Renders one message-center entry from a Hashtable and handles its buttons. SetData first calls
 * init to restore default visibility, then stores the message fields. SetBtn and SetLevel pick the
 * backgrounds, button label and level badge from the message type. HandleDataByType reads the
 * fields specific to each type. Attack and steal messages carry up to three sub-messages:
 * AnalysisSubMsg builds a drop-down for them and sizes it, and the CurrentSpinnerStatus setter
 * animates it open or closed. The static CurrentOpenSpinnerItem keeps only one item's drop-down
 * open across all items, and Global.locked blocks input while an animation runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;
using UnityEngine.UI;
using LitJson;
using Holoville.HOTween;

/// <summary>
/// UI message item.
/// </summary>
public class UIMessageItem : MonoBehaviour
{
    #region 枚举
    public enum SpinnerStatus
    {
        SpinnerOpen = 0,
        SpinnerClose = 1,
    }
    #endregion

    /// <summary>
    /// Static callback shared by every item; Ask and Reward invoke it after a successful ask or a
    /// dungeon reward.
    /// </summary>
    public static UnityAction hideMessage = null;

    #region 对图片和标签引用
    public GameObject NormalBg;//正常的底
    public GameObject SpecialBg;//通缉部分底
    public GameObject Rbg;//奖励的底
    public GameObject RbgBtn;//奖励的按钮

    #region 下拉列表
    /// <summary>
    /// Created lazily by InitDropDownList only when a message has sub-messages, so it can be null
    /// for plain messages.
    /// </summary>
    private GameObject SpinnerDropDown;//下拉列表
    #endregion
    public Image WantedImage;//为了按下的时候变色，方便判断点击了哪个按钮
    public Color WantedPressColor;//按下之后的颜色
    public GameObject wantedButton;//为了区分是社交奖励还是战斗奖励
    public GameObject askButton;//求别人送大奖
    public Image Icon;
    public HeadImage Head;
    public Text Name;
    public Text Msg;
    public Text Time;
    public Text Level;
    public Text RbgBtnText;

    private string subType=string.Empty;//战斗类型
    /// <summary>
    /// Set to 1 for a message that can be answered with the wanted button; SetBtn checks this
    /// before looking at the type.
    /// </summary>
    private int wanted;
    private string uid=string.Empty;
    private string wantedName=string.Empty;
    /// <summary>
    /// Message id sent to the server by Ask and by MessageController.GetReward; only reward and Ask
    /// types read it in HandleDataByType.
    /// </summary>
    private int id;
    /// <summary>
    /// Integer form of MessageType, compared against the enum throughout.
    /// </summary>
    private int type;
    private string askUrl=string.Empty;
    /// <summary>
    /// -1 until a message supplies "isOpen"; init does not reset it, so an item keeps the previous
    /// value when the key is absent.
    /// </summary>
    private int m_DungonIsOpen = -1;

    public Image[] pets;
    #endregion

    #region SnipperMessage
    [SerializeField]
    private Transform uiMessageDropDownRoot;//父对象
    private UIMessageDropDownItem[] uiMessageDropDownItems; //entity
    /// <summary>
    /// Number of sub-messages, 0 to 3; InitSnipperSize uses it as an index into its size tables.
    /// </summary>
    private int Count=0;//几次攻击
    SpinnerStatus mCurrentSpinnerStatus = SpinnerStatus.SpinnerClose;
    private GameObject ArrowDown;//向下箭头
    private GameObject ArrowDown_Jiantou;//向下箭头的箭头
    [SerializeField]
    private GameObject ArrowUp;//向上箭头
    /// <summary>
    /// Default values only; InitSnipperSize overwrites all four from its tables.
    /// </summary>
    private float maxHeight=124;//展开后的高度
    private float maxSpinnerDropDownPosition_y=150;//展开后相对于item物体坐标的y值
    private float minHeight=124;//折叠后的高度
    private float minSpinnerDropDownPosition_y=150;//折叠后相对于item物体坐标的y值
    /// <summary>
    /// Static, so it is shared by every item; the setter closes the previous item's drop-down when
    /// a different item opens.
    /// </summary>
    private static UIMessageItem mCurrentOpenSpinnerItem;//当前展开的

    [SerializeField]
    private HeadClickUtils _headClick;

    #endregion

    #region 属性
    public SpinnerStatus CurrentSpinnerStatus
    {
        set
        {
            // Items with no sub-messages have no drop-down, so every request is ignored.
            if (Count <= 0) return;
            switch (value)
            {
                case SpinnerStatus.SpinnerOpen:
                    // Asking to open an item that is already open closes it, so the open button
                    // works as a toggle.
                    if (mCurrentSpinnerStatus != value)
                    {
                        SpinnerOpen();
                    }
                    else {
                        SpinnerClose();
                    }
                    break;
                case SpinnerStatus.SpinnerClose:
                    SpinnerClose();
                    break;
                default:
                    break;
            }
        }
        get
        {
            return mCurrentSpinnerStatus;
        }
    }

    /// <summary>
    /// 设置一个物体为当前展开的物体
    /// 
    /// </summary>
    public static UIMessageItem CurrentOpenSpinnerItem {
        get {
            return mCurrentOpenSpinnerItem;
        }
        set {
            //赋值之前判断是否发生变化，如果变化，且不为null，那么就要收回之前展开的对象
            if (mCurrentOpenSpinnerItem != null && mCurrentOpenSpinnerItem.name != value.name) {
                mCurrentOpenSpinnerItem.SpinnerCloseBtn();
            }
            mCurrentOpenSpinnerItem = value;
        }
    }
    #endregion

    #region 方法
    //初始化物体对物体是否可用
    void init()
    {

        //置灰物体
        NormalBg.SetActive(true);
        SpecialBg.SetActive(false);
        Rbg.SetActive(true);
        RbgBtn.SetActive(false);
        wantedButton.SetActive(false);
        askButton.SetActive(false);
        for (int i = 0; i < pets.Length; i++)
        {
            pets[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The listener is only registered while the item is enabled, so pooled or hidden items ignore
    /// wanted-use events.
    /// </summary>
    void OnEnable()
    {
        EventCenter.AddListener("OnWantedUse", OnWantedUse);
    }

    void OnDisable()
    {
        EventCenter.RemoveListener("OnWantedUse", OnWantedUse);
    }

    /// <summary>
    /// The call order matters: HandleDataByType may rewrite ht["name"] and ht["head"]
    /// (SystemReward1). Head.SetHead and SetHeadClick read those keys afterwards. Name.text has
    /// already been set by then, so it keeps the incoming name.
    /// </summary>
    public void SetData(System.Collections.Hashtable ht)
    {
        init();
        Icon.sprite = ht["icon"] as Sprite;
        Icon.SetNativeSize();
        type = Convert.ToInt32(ht["type"]);
        Name.text = ht["name"].ToString();
        Time.text = ht["time"].ToString();
        wantedName = ht["name"].ToString();
        Msg.text = ht["msg"].ToString();
        wanted = Convert.ToInt32(ht["wanted"]);
        uid = ht["uid"].ToString();
        if (ht["isOpen"] != null)
        {
            // Requires a boxed int; any other boxed numeric type would fail this cast.
            m_DungonIsOpen = (int)ht["isOpen"];
        }
        SetBtn();
        SetLevel(Convert.ToInt32(ht["star"]));
        HandleDataByType(ref ht);
        Head.SetHead(0, (string)ht["head"]);
        SetHeadClick(ht);
        Global.currentFriendsHeadData.head = 0;
        Global.currentFriendsHeadData.headUrl = (string)ht["head"];
    }

    void SetBtn()
    {
        // Only the label text is chosen here. The background and button visibility are set below,
        // where a wanted flag takes precedence over every type.
        if (type == (int)MessageType.DungonReward || type == (int)MessageType.ExchangeDungeon)
        {
            if (type == (int)MessageType.DungonReward)
            {
                // 0 gives the not-enough-level label, 1 gives the enter label, and any other value
                // (including the default -1) leaves the text from the previous use.
                if (m_DungonIsOpen == 0)
                {
                    RbgBtnText.text = Language.GetText("UI.msg.DungeonBtnDsc.LackOfLevel");
                }
                else if (m_DungonIsOpen == 1)
                {
                    RbgBtnText.text = Language.GetText("UI.msg.DungeonBtnDsc");
                }
                else
                {
                    Debug.LogError("消息中心副本邀请的isOpen值不为1或0，isOpen = " + m_DungonIsOpen);
                }
            }
            else
            {
                RbgBtnText.text = Language.GetText("UI.msg.DungeonBtnDsc.Reward");
            }
        }
        else
        {
            RbgBtnText.text = Language.GetText("UI.msg.get");
        }
        // A wanted message shows only the wanted button and returns, regardless of its type.
        if (wanted == 1)
        {
            SpecialBg.SetActive(true);
            wantedButton.SetActive(true);
            NormalBg.SetActive(false);
            Rbg.SetActive(false);
            RbgBtn.SetActive(false);
            askButton.SetActive(false);
            return;
        }

        if (type == (int)MessageType.SystemReward1
            || type == (int)MessageType.SystemReward2
            || type == (int)MessageType.CanEditReward
            || type == (int)MessageType.RecallReward
            || type == (int)MessageType.DungonInvite
            || type == (int)MessageType.DungonReward
            || type == (int)MessageType.ExchangeDungeon)
        {
            Rbg.SetActive(false);
            RbgBtn.SetActive(true);
            SpecialBg.SetActive(true);
            NormalBg.SetActive(false);
            wantedButton.SetActive(false);
            askButton.SetActive(false);
            return;
        }
        // Any type not matched here or above keeps the defaults set by init.
        if (type == (int)MessageType.Ask) {
            SpecialBg.SetActive(true);
            wantedButton.SetActive(false);
            NormalBg.SetActive(false);
            Rbg.SetActive(false);
            askButton.SetActive(true);
        }
    }

    void SetLevel(int lv)
    {
        // System, reward, dungeon and Ask messages have no sender level, so the badge's parent
        // object is hidden.
        if (
            type == (int)MessageType.SystemReward1
            || type == (int)MessageType.SystemReward2
            || type == (int)MessageType.CanEditReward
            || type == (int)MessageType.RecallReward
            || type == (int)MessageType.SystemMessage
            || type == (int)MessageType.DungonInvite
            || type == (int)MessageType.DungonReward
            || type == (int)MessageType.ExchangeDungeon
            || type == (int)MessageType.Ask
            )
        {
            Level.text = "+∞";
            Level.transform.parent.gameObject.SetActive(false);
            return;
        }
        Level.text = lv.ToString();
        Level.transform.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hashtable is a reference type, so writes to ht here are seen by SetData after the call.
    /// </summary>
    void HandleDataByType(ref System.Collections.Hashtable ht)
    {
        switch ((MessageType)type)
        {
            case MessageType.SystemReward1:
                id = Convert.ToInt32(ht["id"]);
                ht["name"] = Language.GetText("UI.FreeSpins.Boom");
                // SystemReward1 gets a fixed localized name and head path, which SetData then
                // passes to Head.SetHead and to the head-click handler.
                ht["head"] = "head/27";
                break;
            case MessageType.SystemReward2:
                id = Convert.ToInt32(ht["id"]);
                break;
            case MessageType.CanEditReward:
                id = Convert.ToInt32(ht["id"]);
                Name.text = ht["title"].ToString();
                break;
            case MessageType.RecallReward:
                id = Convert.ToInt32(ht["id"]);
                break;
            case MessageType.AttackNone:
            case MessageType.AttackBroken:
            case MessageType.AttackDamage:
                // The cast fails if "sub_msg" holds anything but a Hashtable array; a missing key
                // yields null, and then no drop-down is built.
                System.Collections.Hashtable[] hts = (System.Collections.Hashtable[])ht["sub_msg"];
                if (hts != null)
                {
                    AnalysisSubMsg(hts);
                }
                break;
            case MessageType.Steal:
                subType = ht["tjType"].ToString();
                Name.text = ht["name"].ToString();
                hts = (System.Collections.Hashtable[])ht["sub_msg"];
                if (hts != null)
                {
                    AnalysisSubMsg(hts);
                }
                break;
            case MessageType.SystemMessage:
                Name.text = ht["title"].ToString();
                break;
            case MessageType.WantedByOther:
                subType = ht["tjType"].ToString();
                break;
            case MessageType.DungonInvite:
            case MessageType.DungonReward:
                Name.text = ht["name"].ToString();
                break;
            case MessageType.Ask:
                askUrl = ht["askUrl"].ToString();
                id = Convert.ToInt32(ht["id"]);
                break;
        }
    }

    void SetHeadClick(Hashtable ht)
    {
        // uid must be numeric text. An empty or non-positive uid gives the head no click action.
        if (string.IsNullOrEmpty(uid) || int.Parse(uid) <= 0)
        {
            _headClick.Init(null);
        }
        else
        {
            // The lambda captures ht, so the island view uses the name and head as they stand
            // after HandleDataByType. "vip" and "star" must be a boxed bool and a boxed int.
            _headClick.Init(() => new CheckIslandInfo(
                int.Parse(uid),
                (string)ht["name"],
                (string)ht["head"],
                (bool)ht["vip"],
                (int)ht["star"],
                OnCheckIslandBack
                ));
        }
    }

    void OnCheckIslandBack()
    {
        // Reopens the message center after the island view returns.
        CoroutineProxy.Start(MessageController.Show(false));
    }

    public void OnWantedClick()
    {
        // The click is reported before the guest check, so it is sent even when the guest is
        // redirected.
        ReportClick();
        Debug.Log("onwanted click");
        // Guests are sent to the account-link prompt unless the guest flag allows wanted use.
        if (Global.isGuest && !Global.GuestOpenWanted)
        {
            CoroutineProxy.Start(UIWantedConnectFB.Show());
            return;
        }
        ReportOpen();
        // With no wanted items, the buy dialog opens with UseImmediately set, so a purchase leads
        // straight into use.
        if (Global.userData.Wanted.ValueInt <= 0)
        {
            UIWantedBuy.UseImmediately = true;
            CoroutineProxy.Start(UIWantedBuy.Show(uid, wantedName, subType));
            return;
        }
        if (Global.userData.Wanted.ValueInt > 0)
        {
            CoroutineProxy.Start(UIWantedUse.Show(uid, wantedName));
        }
    }

    public void OnAskClick()
    {
        // Only Ask messages set askUrl, so the button does nothing for other types.
        if (!askUrl.Equals(string.Empty))
        {
            CoroutineProxy.Start(Ask());
        }
    }

    IEnumerator Ask()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", id);

        // The loading flag is raised before the request and lowered after the reply, whatever the
        // result.
        Global.loadingActive = true;
        HTTPOperation operation = HTTP.Submit("msgcenter/report", form);
        yield return operation;
        LitJson.JsonData data = operation.GetJsonData();
        Global.loadingActive = false;
        // A missing "ret" reads as int.MinValue and counts as a failure. Only 0 hides the button,
        // shrinks the reward badge count, refreshes the notice number and opens askUrl.
        if (JsonUtils.GetInt(data, "ret", int.MinValue) == 0)
        {
            askButton.SetActive(false);
            hideMessage();
            UIMessage.model.SystemRewardCount--;
            EventCenter.Invoke("UpdateNoticeNum", null);
            TencentDelegate.Instance.OpenUrl(askUrl);
        }
        else
        {
            NetUtils.BadNetwork();
        }
    }

    void ReportClick()
    {
        WWWForm form = new WWWForm();
        form.AddField("type", "tongji");
        // The stat subtype is the stored subType with a "tongji_" prefix; for example, "2" becomes
        // "tongji_2".
        form.AddField("subType", "tongji_" + subType);
        // The returned operation is not awaited, so the report does not delay the click.
        HTTP.Submit("report/unity/", form);
    }

    void ReportOpen()
    {
        WWWForm form = new WWWForm();
        form.AddField("type", "tongji");
        HTTP.Submit("report/unity/", form);
    }

    void OnWantedUse(object obj)
    {
        // The event payload must be a string uid; only the item for that user switches back to the
        // normal look with the "wanted" icon.
        string tmpUid = (string)obj;
        if (uid == tmpUid)
        {
            NormalBg.SetActive(true);
            SpecialBg.SetActive(false);
            wantedButton.SetActive(false);
            Rbg.SetActive(true);
            RbgBtn.SetActive(false);
            askButton.SetActive(false);
            Icon.sprite = UIMessage.GetSprite("wanted");
            Icon.SetNativeSize();
        }
    }

    //鼠标按下
    public void OnPointerDown()
    {
        // The pressed tint shows which wanted button was clicked; OnPointerUp sets it back to
        // white.
        WantedImage.color = WantedPressColor;
    }

    //鼠标抬起
    public void OnPointerUp()
    {
        WantedImage.color = Color.white;
    }

    public void OnGetClick()
    {
        CoroutineProxy.Start(Reward());
    }

    IEnumerator Reward()
    {
        // Invites claim through GetInviteReward. Reward types claim by id and lower the badge
        // count in RewardCallBack.
        if (type == (int)MessageType.DungonInvite)
        {
            yield return MessageController.GetInviteReward(uid, true, null);
        }
        else if (type == (int)MessageType.SystemReward1
            || type == (int)MessageType.SystemReward2
            || type == (int)MessageType.CanEditReward
            || type == (int)MessageType.RecallReward)
        {
            yield return MessageController.GetReward(id, true, RewardCallBack);
        }
        else if (type == (int)MessageType.DungonReward)
        {
            // The message is hidden for every dungeon reward, but the dungeon is only entered when
            // isOpen was 1.
            hideMessage();
            if (m_DungonIsOpen == 1)
            {
                CoroutineProxy.Start(DungeonSceneManager.EnterDungeon(type));
            }
        }
        else if (type == (int)MessageType.ExchangeDungeon) {
            hideMessage();
            CoroutineProxy.Start(DungeonSceneManager.EnterDungeon(type));
        }
    }

    void RewardCallBack(bool success)
    {
        if (success)
        {
            UIMessage.model.SystemRewardCount--;
        }
    }

    public void SpinnerOpenBtn() {
        CurrentSpinnerStatus = SpinnerStatus.SpinnerOpen ;
        // The sound plays only when Count is positive, matching the setter's guard, so clicks on
        // items without sub-messages stay silent.
        if (Count > 0) {
            AudioPlayer.Play("UIClick.mp3");
        }
    }

    void SpinnerOpen() {
        //下拉列表显示
        SpinnerDropDown.gameObject.SetActive(true);
        //0.2秒执行完毕
        float time = 0.2f;
        // 选择一种缓动曲线
        EaseType easetype = EaseType.Linear;
        //计算下拉列表新的位置,只修改y值
        Vector3 newPosition = SpinnerDropDown.GetComponent<RectTransform>().anchoredPosition3D;
        // Only y changes; x and z keep the drop-down's current anchored position.
        newPosition.y = maxSpinnerDropDownPosition_y;
        //占用鼠标输入
        Global.locked = true;
        //物体大小改变动画
        HOTween.To(this.transform.GetComponent<LayoutElement>(), time, new TweenParms().Prop("preferredHeight", maxHeight).Ease(easetype));
        //展开下拉列表
        
        HOTween.To( SpinnerDropDown.GetComponent<RectTransform>(), time, new TweenParms().Prop("anchoredPosition3D", newPosition).Ease(easetype)
            .OnComplete(delegate ()
            {
                //展开动作完成，可以继续鼠标输入
                Global.locked = false;
            })
            .OnUpdate(delegate ()
            {
                // Raised on every tween step so the containing list can re-layout while this
                // item's height changes.
                EventCenter.Invoke("UpdateUIMessageSize", this.transform);
            })
        );
        
        //设置status为open
        mCurrentSpinnerStatus = SpinnerStatus.SpinnerOpen;
        // ArrowDown sits inside the drop-down and is wired to SpinnerCloseBtn, so it becomes the
        // close control while the up arrow hides.
        ArrowDown.SetActive(true);
        ArrowUp.SetActive(false);
        
        // Assigning itself here makes the static setter close any other open item.
        CurrentOpenSpinnerItem = this;
    }

    public void SpinnerCloseBtn() {
        CurrentSpinnerStatus = SpinnerStatus.SpinnerClose;
        if (Count > 0)
        {
            AudioPlayer.Play("UIClick.mp3");
        }
    }

    /// <summary>
    /// The status changes at once, but the drop-down is only hidden and the arrows swapped when the
    /// tween completes, and only then is input unlocked.
    /// </summary>
    void SpinnerClose() {
        //暂时封锁鼠标输入
        Global.locked = true;
        //计算折叠坐标
        Vector3 newPosition = SpinnerDropDown.GetComponent<RectTransform>().anchoredPosition3D;
        newPosition.y = minSpinnerDropDownPosition_y;

        EaseType easetype = EaseType.Linear;
        float time = 0.2f;

        HOTween.To(this.transform.GetComponent<LayoutElement>(), time, new TweenParms().Prop("preferredHeight", minHeight).Ease(easetype));
        //折叠下拉列表 折叠完成后 SpinnerDropDown关闭
        HOTween.To(SpinnerDropDown.GetComponent<RectTransform>(), time, new TweenParms().Prop("anchoredPosition3D", newPosition).Ease(easetype).OnComplete(delegate ()//播放完了关闭界面
        {
            // Hiding on completion keeps the drop-down visible while it slides back.
            SpinnerDropDown.gameObject.SetActive(false);
            ArrowDown.SetActive(false);
            ArrowUp.SetActive(true);
            EventCenter.Invoke("UpdateUIMessageSize", this.transform);
            Global.locked = false;
        })
            .OnUpdate(delegate ()
            {
                EventCenter.Invoke("UpdateUIMessageSize", this.transform);
            })
        );
        mCurrentSpinnerStatus = SpinnerStatus.SpinnerClose;//折叠
        
    }

    void InitSnipperSize() {
        //箭头是否出现
        if (Count > 0)
        {
            // Both arrows show here; SpinnerOpen and SpinnerClose then switch between them.
            ArrowDown.SetActive(true);
            ArrowUp.SetActive(true);
        }
        else {
            // With no sub-messages InitDropDownList is never called, so ArrowDown may still be
            // null.
            if (ArrowDown != null) {
                ArrowDown.SetActive(false);
            }
            ArrowUp.SetActive(false);
        }

        #region 根据下拉列表内容确定坐标
        //设置2个数组，一个记录最大高度，一个用来记录对应的下拉列表的坐标
        int[] maxHeightArray = { 124, 240, 347, 463 };
        // Tables are indexed by Count, so Count must be 0 to 3. For example, Count 2 gives an open
        // height of 347 and a drop-down y of 115; closed is always 124 and 335.
        float[] maxSpinnerDropDownPositionArray = { 335f, 223f, 115f, 0f };
        //设置下拉列表的y的坐标
        maxSpinnerDropDownPosition_y = maxSpinnerDropDownPositionArray[Count];
        //设置最大长度
        maxHeight = maxHeightArray[Count];
        minHeight = maxHeightArray[0];
        minSpinnerDropDownPosition_y = maxSpinnerDropDownPositionArray[0];
        #endregion
    }

    /// <summary>
    /// Analysis the sub message.
    /// </summary>
    /// <param name="hts">Sub messages.</param>
    void AnalysisSubMsg(Hashtable[] hts)
    {
        // Count is set before InitSnipperSize because the arrow state and the size tables depend
        // on it.
        Count = hts.Length;
        if (Count > 0) {
            InitDropDownList();
        }
        InitSnipperSize();

        for (int i = 0; i < Count; i++)
        {
            int sub = Convert.ToInt32(hts[i]["subType"]);
            int petsId = 0;
            switch ((SubMsgType)sub)
            {
                case SubMsgType.Wanted:
                    string tName = hts[i]["tName"].ToString();
                    // pets is filled from slot 0 upward and must have at least Count entries.
                    pets[i].gameObject.SetActive(true);
                    pets[i].sprite = Global.assets.petAndPropIcon.petIconSprites[0];
                    // Drop-down rows are filled from the bottom. With Count 2, sub-message 0 goes
                    // to row 1 and sub-message 1 to row 2, so unused rows are at the top.
                    uiMessageDropDownItems[i + (3-Count)].Head.sprite = Global.assets.petAndPropIcon.petIconSprites[0];
                    uiMessageDropDownItems[i + (3 - Count)].subMsg.text = string.Format(Language.GetText("UI.msg.wantedBeAttacked"), tName);
                    break;
                case SubMsgType.GoldFish:
                    petsId = Convert.ToInt32(hts[i]["petId"]);
                    pets[i].gameObject.SetActive(true);
                    // petId indexes the shared sprite list directly, so it must be a valid index
                    // into petAndPropIcon.petIconSprites; index 0 is the one WantedBeAttacked also
                    // uses.
                    pets[i].sprite = Global.assets.petAndPropIcon.petIconSprites[petsId];
                    uiMessageDropDownItems[i + (3 - Count)].Head.sprite = Global.assets.petAndPropIcon.petIconSprites[petsId];
                    uiMessageDropDownItems[i + (3 - Count)].subMsg.text = string.Format(Language.GetText("UI.msg.GoldFish"), hts[i]["petAddMoney"]);
                    break;
                case SubMsgType.ElectricEel:
                    petsId = Convert.ToInt32(hts[i]["petId"]);
                    pets[i].gameObject.SetActive(true);
                    pets[i].sprite = Global.assets.petAndPropIcon.petIconSprites[petsId];
                    uiMessageDropDownItems[i + (3 - Count)].Head.sprite = Global.assets.petAndPropIcon.petIconSprites[petsId];
                    uiMessageDropDownItems[i + (3 - Count)].subMsg.text = Language.GetText("UI.msg.ElectricEelAttack");
                    break;
                case SubMsgType.Turtle:
                    // dfType 2 shows the turtle text and 1 shows the shield text; any other value
                    // leaves the row's text unchanged.
                    int dfType = Convert.ToInt32(hts[i]["dfType"]);
                    petsId = Convert.ToInt32(hts[i]["petId"]);
                    pets[i].gameObject.SetActive(true);
                    pets[i].sprite = Global.assets.petAndPropIcon.petIconSprites[petsId];
                    uiMessageDropDownItems[i + (3 - Count)].Head.sprite = Global.assets.petAndPropIcon.petIconSprites[petsId];
                    if (dfType == 2)
                    {
                        uiMessageDropDownItems[i + (3 - Count)].subMsg.text = Language.GetText("UI.msg.TurtleProtect");
                    }
                    else if (dfType == 1)
                    {
                        uiMessageDropDownItems[i + (3 - Count)].subMsg.text = Language.GetText("UI.msg.ShieldProtect");
                    }
                    break;
                case SubMsgType.Octopus:
                    petsId = Convert.ToInt32(hts[i]["petId"]);
                    pets[i].gameObject.SetActive(true);
                    pets[i].sprite = Global.assets.petAndPropIcon.petIconSprites[petsId];
                    uiMessageDropDownItems[i + (3 - Count)].Head.sprite = Global.assets.petAndPropIcon.petIconSprites[petsId];
                    uiMessageDropDownItems[i + (3 - Count)].subMsg.text = string.Format(Language.GetText("UI.msg.Octopus"));
                    break;
                case SubMsgType.PetStar:
                    petsId = Convert.ToInt32(hts[i]["petId"]);
                    pets[i].gameObject.SetActive(true);
                    pets[i].sprite = Global.assets.petAndPropIcon.petIconSprites[petsId];
                    uiMessageDropDownItems[i + (3 - Count)].Head.sprite = Global.assets.petAndPropIcon.petIconSprites[petsId];
                    uiMessageDropDownItems[i + (3 - Count)].subMsg.text = Language.GetText("UI.msg.repairBuilding");
                    break;
                case SubMsgType.Shark:
                    petsId = Convert.ToInt32(hts[i]["petId"]);
                    pets[i].gameObject.SetActive(true);
                    pets[i].sprite = Global.assets.petAndPropIcon.petIconSprites[petsId];
                    uiMessageDropDownItems[i + (3 - Count)].Head.sprite = Global.assets.petAndPropIcon.petIconSprites[petsId];
                    uiMessageDropDownItems[i + (3 - Count)].subMsg.text = Language.GetText("UI.msg.SharkAttack");
                    break;
                // Unknown sub-types leave their pet slot hidden and their row unchanged.
                default:
                    break;
            }
        }
    }
    
    public void Reset()
    {
        // Clearing Count first also makes the CurrentSpinnerStatus assignment below return at its
        // guard without starting a close tween.
        Count = 0;
        //还原物体高度为最低高度
        if (SpinnerDropDown != null)
        {
            //下拉列表物体收回
            Vector3 newPosition = SpinnerDropDown.GetComponent<RectTransform>().anchoredPosition3D;
            // minSpinnerDropDownPosition_y still holds the value from the last InitSnipperSize, so
            // the drop-down snaps back without animation.
            newPosition.y = minSpinnerDropDownPosition_y;
            SpinnerDropDown.GetComponent<RectTransform>().anchoredPosition3D = newPosition;
            EventCenter.Invoke("UpdateUIMessageSize", this.transform);
            // The child count is read once and each child is destroyed by its index; Destroy is
            // deferred to the end of the frame, so the indices stay valid during the loop.
            // uiMessageDropDownItems is cleared so the next InitDropDownList builds a new
            // drop-down.
            for (int i = SpinnerDropDown.transform.childCount, idx = 0; idx < i; idx++)
            {
                GameObject.Destroy(SpinnerDropDown.transform.GetChild(idx).gameObject);
            }
            // With the rows gone, a null array makes the next InitDropDownList destroy this
            // drop-down and build a new one.
            uiMessageDropDownItems = null;
        }
        ArrowUp.SetActive(false);



        //还原item整体高度
        this.transform.GetComponent<LayoutElement>().preferredHeight = minHeight;
        // Width is fixed at 530; the height returns to the closed height directly, not through a
        // tween.
        this.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(530, minHeight);
        CurrentSpinnerStatus = SpinnerStatus.SpinnerClose;
        // The static field is cleared directly, so the setter's close logic does not run on the
        // item being reset.
        mCurrentOpenSpinnerItem = null;
    }

    void InitDropDownList()
    {
        // A drop-down is built only when it or its row array is missing, so repeated SetData calls
        // reuse a complete drop-down.
        if (SpinnerDropDown == null || uiMessageDropDownItems == null)
        {
            if (SpinnerDropDown != null)
            {
                GameObject.Destroy(SpinnerDropDown);
            }
            if (uiMessageDropDownItems != null)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (uiMessageDropDownItems[i] != null)
                    {
                        GameObject.Destroy(uiMessageDropDownItems[i]);
                    }
                }
            }

            // The prefab layout is assumed: children 1 to 3 are the rows, child 4 is the down
            // arrow, and that arrow's first child is its icon.
            SpinnerDropDown = UIMessage.InstantiateDrop();
            SpinnerDropDown.transform.SetParent(uiMessageDropDownRoot, false);
            uiMessageDropDownItems = new UIMessageDropDownItem[3];
            for (int i = 0; i < 3; i++)
            {
                uiMessageDropDownItems[i] = SpinnerDropDown.transform.GetChild(i + 1).GetComponent<UIMessageDropDownItem>();
            }
            ArrowDown = SpinnerDropDown.transform.GetChild(4).gameObject;
            // The down arrow inside the drop-down closes it, so the drop-down is created hidden
            // and only SpinnerOpen shows it.
            ArrowDown.transform.GetComponent<Button>().onClick.AddListener(SpinnerCloseBtn);
            SpinnerDropDown.SetActive(false);
            ArrowDown_Jiantou = ArrowDown.transform.GetChild(0).gameObject;
            ArrowDown_Jiantou.SetActive(true);
        }
    }

    #endregion
}
