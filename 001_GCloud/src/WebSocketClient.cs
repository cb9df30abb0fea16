// Upon creation, WebSocketClient calls Connect which calls OnOpen when connection is successful.
// OnError will be called when error occurred, and will subsequently be followed by OnClosed.

using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP.Connections;
using BestHTTP.WebSocket;
using LitJson;
using UnityEngine;

public class WebSocketClient
{
    /// <summary>
    /// Shared by every instance because it is static. Null means no live socket: the close and
    /// error handlers set it back to null, so the next read of the socket property builds a fresh
    /// WebSocket with new handlers attached.
    /// </summary>
    private static WebSocket mSocket = null;

    /// <summary>
    /// Packets from SendBinaryMsg wait here until StartBinaryMsgSenderWorker drains them, one per
    /// frame, and only while the socket is open.
    /// </summary>
    private Queue<byte[]> BinMsgQueue = new Queue<byte[]>();

    // 屏蔽此处代码, 以关闭socket功能
    private WebSocket socket
    {
        // Builds the socket on first access and after any reset to null. The handlers are attached
        // only at build time, so each WebSocket object gets one set of them. new Uri throws on an
        // empty or malformed URL, which is why Connect and the constructor check socketUrl before
        // touching this property.
        get
        {
            if (mSocket == null)
            {
                mSocket = new WebSocket(new Uri(Global.userData.socketUrl));//可切办线上开
                mSocket.OnClosed += OnClosed;
                mSocket.OnOpen += OnOpen;
                mSocket.OnError += OnError;
                mSocket.OnErrorDesc += OnErrorDesc;
                mSocket.OnMessage += OnMessage;
            }
            return mSocket;  
        }
    }

    /// <summary>
    /// With no URL, mSocket stays null and nothing connects here. A running Heartbeat coroutine
    /// keeps calling Connect, which does nothing until socketUrl is set.
    /// </summary>
    public WebSocketClient()
    {
        if (!string.IsNullOrEmpty(Global.userData.socketUrl))
        {
            Connect();
        }
        else
        {
            Debug.LogWarning("socket url is empty!!");
        }
    }

    /// <summary>
    /// Reading the socket property creates the WebSocket if needed. The login itself is not sent
    /// here; it goes out from OnOpen once the open succeeds.
    /// </summary>
    public void Connect(object o = null)
    {
        if (!string.IsNullOrEmpty(Global.userData.socketUrl))
        {
            socket.Open();
        }
    }

    // GameController calls this right after creating the client; the constructor has already
    // started the connect, so nothing is left to do here.
    public void ConnectDone()
    {
    }

    /// <summary>
    /// Checks the field rather than the property, so calling this while disconnected does not build
    /// a new socket just to close it.
    /// </summary>
    public void Disconnect()
    {
        if (mSocket != null)
        {
            mSocket.Close();
            mSocket = null;
        }
    }

    /// <summary>
    /// Login is the first message after every open, including reopens started by Heartbeat. In the
    /// format string, the doubled braces produce literal JSON braces. uid is inserted as a bare
    /// number and mtkey as a quoted string.
    /// </summary>
    private void OnOpen(WebSocket socket)
    {
        socket.Send(string.Format("{{\"msgType\":\"login\", \"uid\":{0}, \"mtkey\":\"{1}\"}}", Global.userData.uid, Global.userData.mtkey));
    }

    /// <summary>
    /// Only drops the reference, so the next Connect or Heartbeat cycle starts from a new socket
    /// object. The socket parameter hides the property of the same name inside these handlers.
    /// </summary>
    private void OnError(WebSocket socket, Exception ex)
    {
        mSocket = null;
    }

    private void OnErrorDesc(WebSocket socket, string reson)
    {
        Debug.LogError(reson);
        mSocket = null;
    }

    /// <summary>
    /// Logging is gated on Debug.enabled, but the reset to null always runs.
    /// </summary>
    private void OnClosed(WebSocket socket, ushort code, string message)
    {
        if (Debug.enabled)
        {
            Debug.Log("OnClose:" + message);
        }
        mSocket = null;
    }

    /// <summary>
    /// Every text frame is parsed as JSON and routed on its msgType field. A missing msgType reads
    /// as an empty string, and any type without a case below is silently ignored.
    /// </summary>
    private void OnMessage(WebSocket socket, string message)
    {
        if (Debug.enabled)
        {
            Debug.Log("OnMessage:" + message);
        }

        JsonData data = JsonMapper.ToObject(message);
        string msgType = JsonUtils.GetString(data, "msgType", string.Empty);

        bool isFriend;
        string tag;
        string parentFriendName;

        switch (msgType)
        {
            // connected to game server
            case ("LoginSucc"):
            // Heartbeat replies and acknowledgements of infoUpdate packets need no handling.
            case ("hb"):
            case ("infoUpdate"):
                break;
            // 被人攻击
            case ("UserAttack"):
                // The sound plays before OnSelfBeAttacked, which vibrates and queues the delayed
                // tip.
                AudioPlayer.Play("UnderAttack.mp3");

                OnSelfBeAttacked(data);

                //被攻打则特训鸟解散
                EventCenter.Invoke("OnlineLoss");

                //发送消息
                MonoSingleton<RoomChatMgr>.Instance.SendSystemMessage(GlobalChatMsg.MatchMsgType.attacked);

                break;
            // 被人偷
            case ("UserSteal"):
                AudioPlayer.Play("UnderStole.mp3");

                // The balance after the theft is derived from the push. For example, totalMoney
                // 1000 and stealMoney 200 give Money 800. A missing field counts as 0.
                Global.userData.Money.Value = JsonUtils.GetLong(data, "totalMoney", 0) - JsonUtils.GetLong(data, "stealMoney", 0);
                Handheld.Vibrate();

                isFriend = JsonUtils.GetInt(data, "friSrc", 0) > 0;
                tag = JsonUtils.GetString(data, "tag", string.Empty);
                parentFriendName = string.Empty;
                if (data.Keys.Contains("tofriends"))
                {
                    // Only the first uid in tofriends is used. Its name comes from the local
                    // friend list.
                    int fId = JsonUtils.ToInt(JsonUtils.GetArray(data, "tofriends")[0]);
                    parentFriendName = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(fId).name;
                }

                UIInformData informData1 = new UIInformData();
                informData1.type = HandleType.Steal;
                informData1.nick = JsonUtils.GetString(data, "name", string.Empty);
                informData1.money = JsonUtils.GetInt(data, "stealMoney", 0);
                informData1.isFriend = isFriend;
                informData1.tag = tag;
                informData1.parentFriendName = parentFriendName;
                CoroutineProxy.Start(UIInform.Show(informData1));
                //被攻打则特训鸟解散
                EventCenter.Invoke("OnlineLoss");

                break;
            // 有新消息记录
            case ("NewMessage"):
                // Code 800 counts toward handleable mail. Code 104 counts as a system reward only
                // while the callBack activity exists, and then also flags recall data for
                // re-request. Every other code, including a missing one (0), counts as a system
                // reward.
                int userMsgType = JsonUtils.GetInt(data, "userMsgType", 0);
                if (userMsgType == 800)
                {
                    MonoSingleton<MessageCenterMgr>.Instance.canHandleMailCount++;
                }
                else if (userMsgType == 104)
                {
                    if (ActivityModule.instance.HaveActivity("callBack"))
                    {
                        MonoSingleton<RecallMgr>.Instance.needRequestData = true;
                        MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount++;
                    }
                }
                else
                {
                    MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount++;
                }

                // Fired for every NewMessage, even when the 104 branch changed no counter.
                EventCenter.Invoke("UpdateNoticeNum");

                string newType = JsonUtils.GetString(data, "type", string.Empty);
                switch (newType)
                {
                    case "dungeon_invite":
                        JsonData uInfo = JsonUtils.GetJson(data, "userInfo");
                        int geneId = JsonUtils.GetInt(uInfo, "cur_pic", 0);
                        string fbPic = JsonUtils.GetString(uInfo, "fbpic", string.Empty);
                        // Utils.Hash takes alternating key and value arguments. This marks the
                        // dungeon activity with a notice and the inviter's picture fields.
                        EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "dungeon", "notice", true, "curPic", geneId, "fbPic", fbPic));
                        break;
                }
                break;
            // 系统消息
            case ("ServerMsg"):
                string serverMsgType = JsonUtils.GetString(data, "type", string.Empty);
                switch (serverMsgType)
                {
                    // 服务器端维护中，玩家被强退
                    case ("quit"):
                        TipsPanel.Param tipsParam1 = new TipsPanel.Param(JsonUtils.GetString(data, "message", string.Empty));
                        tipsParam1.onOkClick = Utils.QuitGame;
                        TipsPanel.Show(tipsParam1);
                        break;
                    // 确认消息
                    case ("confirm"):
                        TipsPanel.Show(new TipsPanel.Param(JsonUtils.GetString(data, "message", string.Empty)));
                        break;
                    // 防沉迷
                    case ("addict"):
                        // A missing code defaults to 1. From 3 upward the stronger text is used.
                        // For example, code 4 selects Common.AddictMore and formats 4 into it,
                        // while code 2 selects Common.Addict.
                        int halfHourTimes = JsonUtils.GetInt(data, "code", 1);
                        string text = halfHourTimes >= 3 ? Language.GetText("Common.AddictMore") : Language.GetText("Common.Addict");
                        TipsPanel.Show(new TipsPanel.Param(string.Format(text, halfHourTimes)));
                        break;
                    // 喇叭福利消息
                    default:
                        // Any other type, including an empty one, is shown as a horn broadcast of
                        // the message text.
                        Horn.Show(JsonUtils.GetString(data, "message", string.Empty));
                        break;
                }
                break;
            // 增加资产
            case ("AddAsset"):
                string reasonMsg = JsonUtils.GetString(data, "reason", string.Empty);
                if (!string.IsNullOrEmpty(reasonMsg))
                {
                    // The reason text, if present, is shown first as a top tip.
                    TopTip.Show(reasonMsg, 2);
                }

                // Payment rewards go through a display object so that PaySucc fires only after the
                // reward display completes. Other asset grants are shown through
                // ShowRewardForTotalValue.
                if (JsonUtils.GetString(data, "type", string.Empty).Equals("pay"))
                {
                    RewardObject rewardObject = MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForTotalValue(data);
                    rewardObject.SetCompleteCallback(()=> 
                    {
                        EventCenter.Invoke("PaySucc");//支付完成事件通知，定法宝首冲
                    });
                    rewardObject.Display();
                }
                else
                {
                    MonoSingleton<RewardMgr>.Instance.ShowRewardForTotalValue(data);
                }


                // Pet grants are applied after the reward display has been started.
                if (data.Keys.Contains("pet"))
                {
                    Pet.GainPet(JsonUtils.GetInt(data, "pet", 0));
                }
                break;
            case ("Cashking"):
                JsonData info = JsonUtils.GetJson(data, "info");
                // Nothing changes unless info exists and isChanged is exactly 1. The picture, flag
                // and family fields come from a separate stealTarget object. cur_pic defaults to 1
                // and icon to 0 when missing.
                if (info != null && JsonUtils.GetInt(info, "isChanged", 0) == 1)
                {
                    string name = JsonUtils.GetString(info, "name", string.Empty);
                    long money = JsonUtils.GetLong(info, "money", 0);
                    int cur_pic = JsonUtils.GetInt(JsonUtils.GetJson(data, "stealTarget"), "cur_pic", 1);
                    string fbpic = JsonUtils.GetString(JsonUtils.GetJson(data, "stealTarget"), "fbpic", string.Empty);
                    int icon = JsonUtils.GetInt(JsonUtils.GetJson(data, "stealTarget"), "icon", 0);
                    string familyName = JsonUtils.GetString(JsonUtils.GetJson(data, "stealTarget"), "familyName", string.Empty);
                    // An empty name or non-positive money leaves the cached cash king untouched
                    // and fires no CashKingChange.
                    if (!string.IsNullOrEmpty(name) && money > 0)
                    {
                        Global.wheelData.cashKing.name = name;
                        Global.wheelData.cashKing.money = money;
                        Global.wheelData.cashKing.cur_pic = cur_pic;
                        Global.wheelData.cashKing.fbpic = fbpic;
                        Global.wheelData.cashKing.union_flag = icon;
                        Global.wheelData.cashKing.union_name = familyName;
                        EventCenter.Invoke("CashKingChange", true);
                    }
                }
                break;
            // 建筑更新
            case ("Architecture"):
                JsonData e = JsonUtils.GetJson(data, "message");
                {
                    // Building data is parsed synchronously before the coroutine that redraws the
                    // island starts, so the redraw sees the new layout.
                    Global.islandData.ParseBuildings(e);//推送信息中column和row值,刷新岛屿需要重新加载数据
                    CoroutineProxy.Start(Global.selfIsland.UpdateBuildings());

                    // Shows the auto-recovery notice at most once per value of Utils.GetDate. The
                    // stored date is written before the notice, so a second push with number 1 on
                    // the same date shows nothing.
                    if (JsonUtils.GetInt(data, "number", 0) == 1 && UserPrefs.GetString("AutoRecovery", string.Empty) != Utils.GetDate())
                    {
                        UserPrefs.SetString("AutoRecovery", Utils.GetDate());

                        UIInformData informData = new UIInformData();
                        informData.type = HandleType.AutoRecoverIsland;
                        CoroutineProxy.Start(UIInform.Show(informData));
                    }
                }
                break;
            case ("Feedback"):
                SettingsPanel.feedbackNoticeVisible = true;
                break;
            case ("QuickPay"):
                // Only Android clients take the tili value. A missing tili keeps the current
                // buyNum.
                if (Application.platform == RuntimePlatform.Android)
                {
                    Global.userData.buyNum = JsonUtils.GetInt(data, "tili", Global.userData.buyNum);
                }
                break;
            case ("Action"):
                string actionType = JsonUtils.GetString(data, "type", string.Empty);
                switch (actionType)
                {
                    case ("pic"):
                        //提示碎片
                        UIPuzzle.mPuzzleData.MarkRedPoint(PuzzleData.RedPointType.sentPiece, true);
                        UIPuzzle.MsgRedPointShow = true;
                        int picId = JsonUtils.GetInt(data, "picId", 0);
                        // picId is 1-based, so the guard keeps the list index picId - 1 in range.
                        // For example, picId 3 in a list of 10 bumps index 2 by one. The top tip
                        // is shown even when picId falls outside the list.
                        if (picId > 0 && picId <= UIPuzzle.mPuzzleData.totalPuzzleList.Count)//数据超出表格表格,此时应该是配表时间来不及,等配表时间
                        {
                            UIPuzzle.mPuzzleData.friendPuzzleChange(picId, 1);
                            UIPuzzle.mPuzzleData.PuzzleChange(picId, UIPuzzle.mPuzzleData.totalPuzzleList[picId - 1] + 1);
                        }
                        TopTip.Show(string.Format(Language.GetText("UI.Puzzle.WebSocketTopTip"), picId));
                        break;
                    default:
                        break;
                }
                break;
            //好友添加
            case ("AddFriend"):
                EventCenter.Invoke("OnPushFriendEvent", data);
                break;
            case ("dungeon"):
                // The raw message goes to listeners for every dungeon type. Only over also flags
                // the activity notice.
                EventCenter.Invoke("DungeonWebsocket", data);
                string type = JsonUtils.GetString(data, "type", string.Empty);

                if(type == "over")
                {
                    EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "dungeon", "notice", true));
                }
                break;
  
            case ("infoNotify"):
                // The payload is base64. Convert.FromBase64String throws FormatException on
                // malformed input, and OnMessage does not catch it.
                OnRecvTssData(JsonUtils.GetString(data, "data", string.Empty));
                break;
            // 本系统无同类账户登录
            case ("ReLogin"):
                string reloginTips = JsonUtils.GetString(data, "message", string.Empty);
                // An empty server message falls back to the localized Common.ReLogin text.
                if (string.IsNullOrEmpty(reloginTips))
                {
                    reloginTips = Language.GetText("Common.ReLogin");
                }

                TipsPanel.Param param = new TipsPanel.Param(reloginTips);
                param.tipsType = TipsPanel.TipsPanelType.Relogin;
                // Logout is only requested when the player confirms the panel.
                param.onOkClick = () => { EventCenter.Invoke("Logout"); };

                TipsPanel.Show(param);
                break;
            // 公会消息
            case ("family"):
                UnionManager.Instance.WebSocketMessage(data);
                break;
            case ("fyDinner"):
                UnionManager.Instance.UnionFoodOnMessage(data);
                break;
            //弹弓鸟
            case ("slingshot"):
                string slingshotType = JsonUtils.GetString(data, "type", string.Empty);
                // Only these four subtypes are handled; any other slingshot type is ignored.
                if (slingshotType == "steal")
                {
                    AngryBirdContext.Instance.OnFriendShot(data);
                }
                else if (slingshotType == "receive")
                {
                    AngryBirdContext.Instance.OnReceiveProp(data);
                }
                else if (slingshotType == "canshot")
                {
                    AngryBirdContext.Instance.OnWindbellRefresh();
                }
                else if (slingshotType == "snowBall")
                {
                    RewardObject rewardObject = MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForTotalValue(data);
                    // Snowball rewards are applied directly rather than displayed. The fly-in
                    // animation runs only for a positive add count.
                    rewardObject.ModifyDirectly();

                    int add = JsonUtils.GetInt(data, "add", 0);
                    if (add > 0)
                    {
                        //雪球回收动画效果
                        ImageFlyIntoActivityCenter.OnGainShotBird(add);
                    }
                }
                break;
            case ("wantResult"):
                // The second argument is passed as the literal 0.
                UIBadmanResult.Show(data, 0);
                break;
            case ("BeenWanted"):
                UIInformData beWantedData = new UIInformData();
                beWantedData.type = HandleType.BeWanted;
                beWantedData.nick = JsonUtils.GetString(data, "name", string.Empty);
                // A wanted push always sets isWanted; no money field is read.
                beWantedData.isWanted = true;
                CoroutineProxy.Start(UIInform.Show(beWantedData));
                break;
            case ("Umbrella"):
                OnProtectPropMsg(data);
                break;
            case ("Police"):
                OnPolicePropMsg(data);
                break;
            case ("Mercy"):
                OnMercyPropMsg(data);
                break;
            //通知钻石自动领取
            case ("nobleMoney"):
                // The whole message is handed over; this class reads no field from it.
                VIPMgr.AutoClaim(data);
                break;
            case ("ChatRoom"):
                OnChatRoomMsg(data);
                break;
            case ("Pic"):
                // Piece data is parsed by the puzzle store itself, unlike the Action/pic case,
                // which edits counts here.
                UIPuzzle.mPuzzleData.ParsePiece(data);
                break;
        }
    }

    private void OnRecvTssData(string base64Data)
    {
        byte[] dataPkg = Convert.FromBase64String(base64Data);
        // The anti-cheat SDK gets the decoded bytes and their length, cast to ushort.
        TssSdk.TssSdkRcvAntiData(dataPkg, (ushort)dataPkg.Length);
    }

    //心跳消息，一段时间没收到消息则尝试重新连接
    public IEnumerator Heartbeat()
    {
        string message;
        // The loop never ends, so the coroutine runs until whoever started it stops it. It assumes
        // the socket may drop at any time.
        while (true)
        {
            // Checks every 15 seconds. For example, a drop at t=16 is seen at t=30, the reopen
            // starts at t=35, and the next check is at t=50.
            yield return new WaitForSeconds(15f);

            // The field is checked instead of the property, so a closed or missing socket never
            // gets a heartbeat. At this point mSocket is non-null, so socket returns that same
            // object.
            if (mSocket != null && mSocket.IsOpen)
            {
                message = "{\"msgType\":\"hb\", \"time\":" + Utils.ConvertUTCDateTimeInt(DateTime.UtcNow) + "}";
                socket.Send(message);
            }
            else
            {
                // Disconnect closes and clears any half-dead socket. After 5 seconds, Connect
                // builds a new one, whose OnOpen sends the login again.
                Disconnect();
                yield return new WaitForSeconds(5f);
                Connect();
            }
        }
    }

    // send base64.
    public void SendBinaryMsg(byte[] packet)
    {
        // Nothing is sent here. Delivery waits for StartBinaryMsgSenderWorker and an open socket,
        // so packets queued while offline stay in order.
        BinMsgQueue.Enqueue(packet);
    }

    // start SSO binary message sender worker.
    public IEnumerator StartBinaryMsgSenderWorker()
    {
        byte[] data;
        string message;

        while (true)
        {
            // Sends at most one packet per frame. While the socket is closed or null, the queue
            // only grows.
            if (BinMsgQueue.Count > 0 && mSocket != null && mSocket.IsOpen)
            {
                data = BinMsgQueue.Dequeue();

                // The binary packet travels base64-encoded inside a JSON text frame with msgType
                // infoUpdate.
                message = "{\"msgType\":\"infoUpdate\", \"data\":\"" + Convert.ToBase64String(data) + "\"}";

                try
                {
                    mSocket.Send(message);
                }
                catch (Exception e)
                {
                    Debug.LogError("[StartBinaryMsgSenderWorker]socket send exception:" + e);

                    // A send exception ends the loop, and with it the coroutine. The packet was
                    // already dequeued and is not put back. Later packets stay queued until the
                    // worker is started again.
                    break;
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// This is static, so it uses only the JSON and global state. The UserAttack case calls it
    /// after playing the alert sound.
    /// </summary>
    public static void OnSelfBeAttacked(JsonData json)
    {
        //被攻破
        Handheld.Vibrate();
        string jsonStr = JsonUtils.GetString(json, "result", string.Empty);
        // defend is true only when result is exactly defense. jsonStr keeps the same raw result
        // for the switch further down.
        bool defend = JsonUtils.GetString(json, "result", string.Empty) == "defense";
        int t1 = JsonUtils.GetInt(json, "dfType", 0);
        int id = JsonUtils.GetInt(json, "id", 0);
        // These two fields are written into the message itself before it is passed to
        // SelfBeAttacked, so listeners can read them directly.
        json["defend"] = defend;
        json["defendType"] = t1;

        //本次攻打从好友行为,锁住其他人攻打
        bool isFriend = JsonUtils.GetInt(json, "friSrc", 0) > 0;
        string parentFriendName = string.Empty;
        if (json.Keys.Contains("tofriends"))
        {
            // Same lookup as in UserSteal: the first tofriends uid names the friend the attack
            // came through.
            int fId = JsonUtils.ToInt(JsonUtils.GetArray(json, "tofriends")[0]);
            parentFriendName = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(fId).name;
        }

        JsonData planet = JsonUtils.GetJson(json, "planet");
        if (planet != null)
        {
            //若是被攻破，则更新建筑数据
            int planetId = JsonUtils.GetInt(planet, "cur_planet", 0);
            // Buildings and stars are refreshed only when the attacked planet is the one loaded
            // locally. For another planet, only the shield count is taken from the top-level
            // message, keeping the current value if shield is missing.
            if (planetId == Global.islandData.islandId)
            {
                Global.islandData.ParseBuildings(planet);
                Global.userData.stars = JsonUtils.GetInt(planet, "star", Global.userData.stars);
                // 刷新建筑
                EventCenter.Invoke("SelfBeAttacked", json);
            }
            else
            {
                Global.islandData.shield = JsonUtils.GetInt(json, "shield", Global.islandData.shield);
            }
        }
        float delay = 0;

        // A shield block consumes one shield visually and delays the tip by half a second so the
        // shield effect plays first.
        if (defend)
        {
            EventCenter.Invoke("ShieldAttacked");
            delay = 0.5f;
        }

        bool isWanted = false;
        if (JsonUtils.GetInt(json, "tName", 0) == 1)
        {
            isWanted = true;
        }


        PetData data;
        HandleType type = HandleType.Attack;
        List<int> typeList = new List<int>();
        int len = 0;
        // Every pet id in petId becomes an icon for the tip. Ids 3 and 5 also record daily-task
        // progress, once per occurrence.
        foreach (JsonData jsonData in JsonUtils.ToArray(JsonUtils.GetJson(json, "petId")))
        {
            int v = JsonUtils.ToInt(jsonData);
            typeList.Add(v);
            len++;
            if (v == 3)
            {
                EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "turtleSkill"));
            }
            if (v == 5)
            {
                EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "seaStarSkill"));
            }
        }

        // Maps the result to the tip type. defense with dfType 3 becomes MiniShield. damage and
        // destroy also notify the mini shield with the attack id. An unlisted result keeps the
        // default Attack.
        switch (jsonStr)
        {
            case ("defense"):
                if (JsonUtils.GetInt(json, "dfType", 0) == 3)
                {
                    type = HandleType.MiniShield;
                    EventCenter.Invoke("MiniShieldBeAttacked", id);
                }
                else
                {
                    type = HandleType.Shield;
                }
                break;
            case ("damage"):
                type = HandleType.Attack;
                EventCenter.Invoke("MiniShieldBeAttacked", id);
                break;
            case ("destroy"):
                type = HandleType.Destroy;
                EventCenter.Invoke("MiniShieldBeAttacked", id);
                break;
            case ("decShield"):
                type = HandleType.Manta;
                break;
        }

        // 传增益鸟的信息
        JsonData[] arrayAtk=JsonUtils.GetArray(json, "pet");
        // Pet entries whose id has no local data are skipped; known pets get their MP and timing
        // refreshed.
        for (int i=0;i< arrayAtk .Length;i++)
        {
            data = Pet.GetData(JsonUtils.GetInt(arrayAtk[i], "id", 0));
            if (data != null)
            {
                data.UpdateMpAndTime(arrayAtk[i]);
            }
        }
        // Repair runs as its own coroutine, in parallel with the delayed tip.
        CoroutineProxy.Start(Pet.RepairSelfIsland(JsonUtils.GetJson(json, "repair")));

        UIInformData informData = new UIInformData();
        informData.type = type;
        informData.nick = JsonUtils.GetString(json, "name", string.Empty);
        informData.iconIDList = typeList;
        informData.isWanted = isWanted;
        informData.isFriend = isFriend;
        informData.parentFriendName = parentFriendName;
        informData.shieldNum = JsonUtils.GetInt(json, "decShield", 0);//兼容以前代码
        
        // Fires ShieldAttacked once per consumed shield. For example, decShield 2 fires it twice,
        // on top of the single event already fired for a defense result, and keeps the 0.5 second
        // delay.
        if (informData.shieldNum > 0)
        {
            delay = 0.5f;
            ///触发护盾消耗
            for (int i = 0; i < informData.shieldNum; i++)
            {
                EventCenter.Invoke("ShieldAttacked");
            }
        }

        // The tip waits for the shield effects. delay is 0 when no shield was involved.
        CoroutineProxy.Start(AttackedTips(informData, delay));

    }

    /// <summary>
    /// Waits for the delay, then starts the tip as a separate coroutine rather than yielding on it,
    /// so this coroutine ends right away.
    /// </summary>
    private static IEnumerator AttackedTips(UIInformData data, float delay)
    {
        yield return new WaitForSeconds(delay);

        CoroutineProxy.Start(UIInform.Show(data));
    }

    /// <summary>
    /// expire is an end time and uid is the friend concerned. Both default to 0 when missing.
    /// </summary>
    private void OnProtectPropMsg(JsonData json)
    {
        string type = JsonUtils.GetString(json, "type", string.Empty);
        int pEndTime = JsonUtils.GetInt(json, "expire", 0);
        int uid = JsonUtils.GetInt(json, "uid", 0);

        FunPropData_Protect data = MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Protect) as FunPropData_Protect;

        switch(type)
        {
            // Being protected updates both the local prop state and that friend's entry, using the
            // same end time.
            case "beProtect":
                //携带保护伞
                data.RefreshTypeForStatus(FunPropData_Protect.StatusType.BeProtected, pEndTime);
                MonoSingleton<FunPropMgr>.Instance.RefreshFriendProtectStatus(uid, FriendProtectPropStatus.ProtectingMe, pEndTime);
                break;
            case "invalid":
                //保护伞失效
                string subType = JsonUtils.GetString(json, "subType", string.Empty);
                switch(subType)
                {
                    case "protect":
                        MonoSingleton<FunPropMgr>.Instance.RefreshFriendProtectStatus(uid, FriendProtectPropStatus.Normal);
                        // When the friend's protection lapses, a positive expire means this player
                        // is still protecting a friend until then. Otherwise the prop is marked
                        // unused with end time 0.
                        if (pEndTime > 0)
                        {
                            data.RefreshTypeForStatus(FunPropData_Protect.StatusType.ProtectingFriend, pEndTime);
                        }
                        else
                        {
                            data.RefreshTypeForStatus(FunPropData_Protect.StatusType.NotInUse, 0);
                        }
                        break;
                    case "beProtect":
                        data.RefreshTypeForStatus(FunPropData_Protect.StatusType.NotInUse, 0);
                        MonoSingleton<FunPropMgr>.Instance.RefreshFriendProtectStatus(uid, FriendProtectPropStatus.Normal);
                        break;
                }
                break;
            // A request for help resets that friend to Normal before raising FriendAskProtect, so
            // the UI starts from a clean state.
            case "sos":
                MonoSingleton<FunPropMgr>.Instance.RefreshFriendProtectStatus(uid, FriendProtectPropStatus.Normal);
                EventCenter.Invoke("FriendAskProtect", uid);
                break;
            default:
                break;
        }
    }

    private void OnPolicePropMsg(JsonData json)
    {
        (MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Police) as FunPropData_Police).RefreshData(json);

        UIInformData informData = new UIInformData();
        informData.type = HandleType.Police;
        informData.nick = JsonUtils.GetString(json, "name", string.Empty);
        // The icon id is a fixed constant for this notice type. The Mercy handler uses 102 in the
        // same way.
        informData.iconIDList.Add(103);
        informData.money = JsonUtils.GetInt(json, "money", 0);
        CoroutineProxy.Start(UIInform.Show(informData));
    }

    private void OnMercyPropMsg(JsonData json)
    {
        (MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Mercy) as FunPropData_Mercy).RefreshData(json);

        UIInformData informData = new UIInformData();
        informData.type = HandleType.Mercy;
        informData.nick = JsonUtils.GetString(json, "name", string.Empty);
        informData.iconIDList.Add(102);
        informData.money = JsonUtils.GetInt(json, "money", 0);
        CoroutineProxy.Start(UIInform.Show(informData));
    }
    
    // 聊天室消息
    private void OnChatRoomMsg(JsonData json)
    {
        // A missing flag reads as 0 and is treated as a leave. A join is applied only when
        // userInfo is present. Any flag other than 0 or 1 is ignored.
        int flag = JsonUtils.GetInt(json, "flag", 0);
        int uid;
        FriendData userInfo;
        
        switch (flag)
        {
            // 有人退出房间，消失
            case 0:
                uid = JsonUtils.GetInt(json, "uid", 0);
                EventCenter.Invoke("OthersExitRoomChat", uid);
                break;
            // 有人进入房间，出现
            case 1:
                if (json.Keys.Contains("userInfo"))
                {
                    userInfo = new FriendData(JsonUtils.GetJson(json, "userInfo"));
                    EventCenter.Invoke("OthersJoinRoomChat", userInfo);
                }
                break;
        }
    }
}
