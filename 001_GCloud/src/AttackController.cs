/*
 * Runs one attack session against another player's island as a singleton MonoBehaviour, with a
 * status state machine whose every change is broadcast through EventCenter as "AttackStatus".
 * Initialize builds the target data and starts AttackActionMgr setup; MoveToAttack waits for that
 * setup, shows the island and reaches Ready. A building click then requests a shot and aims the
 * cannon, and StartShoot waits for Shooting before launching. After the server result is cached
 * and the shell lands, the camera returns, the result and confirm panel appear, and confirming
 * either fires again or goes back and deactivates. Mercy, protector-island and failure-code paths
 * reset the status to Ready or Shooted so the same loop can resume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using LitJson;


public class AttackController : MonoBehaviour
{
    /// <summary>
    /// Emoji object placed on the target after a result; BackToWheel receives it on exit, and
    /// EmojiHelper destroys it before the next shot.
    /// </summary>
    private GameObject _emojiItemGO;

    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened controller.
    /// </summary>
    public static AttackController Instance { get; private set; }
    public IslandData currentIslandData;
    public AttackInfoData attackInfoData;
    /// <summary>
    /// Overwritten from the server's "remainFire" after each reply; OnConfirm goes back once it
    /// reaches zero or below.
    /// </summary>
    public int remainAttackTime;
    public int totalAttackTime;
    /// <summary>
    /// Built by CacheAttackResult from the server reply and cleared by FireAgain and Deactivate;
    /// Shoot, CameraBack and ShowAttackResult read it without a null check.
    /// </summary>
    public AttackResultData attackResultData;
    // controller status
    public int GoalBuildingIndex { get; private set; }
    private AttackStatus _status;
    public AttackStatus Status
    {
        get
        {
            return _status;
        }
        // The event fires only on a real change, so setting Ready twice in a row broadcasts once.
        private set
        {
            if (value != _status)
            {
                _status = value;
                EventCenter.Invoke("AttackStatus", _status);
            }
        }
    }

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        // Subscribed only while enabled, so a disabled controller ignores building clicks and
        // friend-list refreshes.
        EventCenter.AddListener("OnRefreshFriendList", OnRefreshFriendData);
        EventCenter.AddListener("IslandButtonClick", OnSelect);
    }

    void OnDisable()
    {
        EventCenter.RemoveListener("OnRefreshFriendList", OnRefreshFriendData);
        EventCenter.RemoveListener("IslandButtonClick", OnSelect);
    }

    void OnDestroy()
    {
        Deactivate();
    }

    void OnRefreshFriendData(object obj)
    {
        // A friend-list refresh can arrive when no session exists, hence the null check.
        if (null != attackInfoData)
        {
            attackInfoData.RefreshFriendData();
        }
    }

    public void Initialize(JsonData json, int remainTimes, int totalTimes)
    {
        this.attackInfoData = new AttackInfoData(json);
        this.remainAttackTime = remainTimes;
        this.totalAttackTime = totalTimes;
        // The setup coroutine is started but not awaited here; Attack polls IsInitialized later.
        StartCoroutine(AttackActionMgr.Instance.Initialize());
        UISkillSelector.CleanUsing();
    }

    public void MoveToAttack()
    {
        // Starts only from Inactive while the camera is in Play, which stops a second session from
        // overlapping a running one.
        if (Status != AttackStatus.Inactive || Global.camera.status != CameraStatus.Play)
        {
            Debug.LogError("Attack at error status. AttackStatus:" + Status + " CameraStatus:" + Global.camera.status);
            return;
        }

        StartCoroutine(Attack());
    }

    IEnumerator Attack()
    {
        // The global lock is held through the camera move and released only once the status is
        // Ready.
        Global.locked = true;

        if (!AttackActionMgr.Instance.IsInitialized)
        {
            Debug.LogWarning("Attack initialize is too slow.");
        }
        while (!AttackActionMgr.Instance.IsInitialized)
        {
            yield return null;
        }

        Status = AttackStatus.Prepare;

        AttackActionMgr.Instance.ShowIsland(attackInfoData.randomIslandData);

        // The target panel is started alongside the camera move rather than awaited; only the
        // camera move delays reaching Ready.
        StartCoroutine(AttackTargetPanel.Show(2f, attackInfoData.randomTargetData, true));

        yield return AttackActionMgr.Instance.MoveCameraToIsland();

        Status = AttackStatus.Ready;
        Global.locked = false;
    }

    void OnSelect(object args)
    {
        // Clicks are ignored unless Ready, so taps during aiming, flight or results send no second
        // request.
        if (Status != AttackStatus.Ready)
        {
            return;
        }
        AttackSelect.Hide();
        UISkillSelector.Hide();
        AttackTargetPanel.Hide();

        // The event argument is the building index boxed as an int.
        int index = (int)args;
        Action cb = () => { RequestAndGetReadyToShoot(index); };
        // PreCheckBeforeAttack receives the shot as a callback; when it returns false this method
        // stops, and the shot happens only if AttackMgr later invokes cb.
        bool canFireBack = MonoSingleton<AttackMgr>.Instance.PreCheckBeforeAttack(new UnityEngine.Events.UnityAction(cb));
        if (!canFireBack)
        {
            return;
        }
        RequestAndGetReadyToShoot(index);
    }

    void RequestAndGetReadyToShoot(int buidingIndex)
    {
        GoalBuildingIndex = buidingIndex;

        // The shot request and the aiming run concurrently; Status becomes Shooting only when
        // aiming completes, and Shoot waits for that.
        StartCoroutine(MonoSingleton<AttackMgr>.Instance.RequestShoot(GoalBuildingIndex));

        StartCoroutine(AttackActionMgr.Instance.TakeCannonAimAtTarget(false, () =>
        {
            Status = AttackStatus.Shooting;
        }));
    }

    public void StartShoot(StartPlayAttackParams startShootParams)
    {
        // Shoot polls until aiming has set Shooting, so this may be called before the cannon
        // finishes turning.
        StartCoroutine(Shoot());
    }

    IEnumerator Shoot()
    {
        while (Status != AttackStatus.Shooting)
        {
            yield return null;
        }
        Status = AttackStatus.Flying;
        // Requires attackResultData to have been cached by OnAttackRequestSuccess before flight
        // starts.
        if (attackResultData.IsTurtleDefend)
        {
            yield return AttackActionMgr.Instance.TakeCannonAimAtTarget(true);
            PetModel dongYuModel = UnityEngine.Object.Instantiate(Pet.GetModel(3)).GetComponent<PetModel>();
            dongYuModel.transform.SetParent(this.transform, false);
            // The pet skill starts at once when the electric eel is in use and after 0.7 seconds
            // otherwise.
            StartCoroutine(dongYuModel.UseSkill(Utils.Hash(new object[] { "delay", UISkillSelector.isUsingElectricEel ? 0f : 0.7f })));
        }
        // 仅有电鳗技能不显示伪天使炮弹
        if (UISkillSelector.isUsingElectricEel)
        {
            StartCoroutine(AttackActionMgr.Instance.ShootElectricEel());
        }
        else
        {
            StartCoroutine(AttackActionMgr.Instance.LaunchShell());
        }
    }

    public void OnShellFlyComplete()
    {
        // Money was set to the server total in CacheAttackResult; ResumeValue is called only after
        // the shell lands.
        Status = AttackStatus.FlyComplete;

        Global.userData.Money.ResumeValue();

        Global.camera.StopFollow();
        AttackActionMgr.Instance.Cannon.Shooted();

        StartCoroutine(CameraBack());
    }

    public IEnumerator CameraBack()
    {
        // A turtle-defended shot waits 0.5 seconds before the camera returns, others 1.5 seconds.
        yield return new WaitForSeconds(attackResultData.IsTurtleDefend ? 0.5f : 1.5f);
        yield return Global.camera.FollowBack();
        yield return ShowAttackResult();
        // Repair runs after the result has been shown and the status is Shooted.
        PetRepair();
    }

    public IEnumerator ShowAttackResult()
    {
        // 目标还原
        StartCoroutine(AttackTargetUser.Show(currentIslandData, attackResultData.DestroyShieldNum));
        yield return new WaitForSeconds(0.3f);
        if (attackResultData.IsMiniShieldDefend)
        {
            AttackActionMgr.Instance.PlayMiniShieldBreakEffect();
        }
        // When defended, the status change waits another 1.2 seconds, 1.5 seconds after the target
        // appears in total.
        if (attackResultData.IsDefend)
        {
            yield return new WaitForSeconds(1.2f);
        }
        // Shooted is the state that OnConfirm and OnShare both require.
        Status = AttackStatus.Shooted;
        ShowEmoji();
        ShowConfirm();
    }

    void OnConfirm()
    {
        // Confirm, share success, share failure and the share exception path all route here; only
        // the first call made while Shooted proceeds.
        if (Status != AttackStatus.Shooted)
        {
            return;
        }
        if (attackResultData != null)
        {
            attackInfoData.RefreshRandomTarget(attackResultData.originalJson);
        }
        // The random target is refreshed from the result first. With remainAttackTime 1 and a new
        // target the loop fires again; with 0, or no target, it goes back.
        if (remainAttackTime <= 0 || attackInfoData.randomTargetData == null)
        {
            StartCoroutine(Back());
        }
        else
        {
            StartCoroutine(FireAgain());
        }
    }

    IEnumerator Back()
    {
        // Backing makes FatalError skip starting a second Back while this one runs.
        Status = AttackStatus.Backing;
        yield return AttackActionMgr.Instance.BackToWheel(_emojiItemGO);
        Status = AttackStatus.Inactive;
        Deactivate();
    }

    IEnumerator FireAgain()
    {
        // Cleared before the next shot so a stale result is never reused.
        attackResultData = null;
        yield return EmojiHelper.DestroyItem(_emojiItemGO);
        ChangeIsland(attackInfoData.randomIslandData);
        StartCoroutine(AttackTargetPanel.Show(Config.MainUITweenDuration, attackInfoData.randomTargetData, true));
    }

    void Deactivate()
    {
        attackInfoData = null;
        attackResultData = null;
        // -1 marks that no building is selected.
        GoalBuildingIndex = -1;
        currentIslandData = null;
        UISkillSelector.Destroy();
        AttackSelect.Destroy();
        AttackTargetPanel.Destroy();
    }

    void ChangeIsland(IslandData islandData)
    {
        // Resets the shell and swaps the island models, clears skill selections and ends in Ready
        // so OnSelect accepts the next click.
        AttackActionMgr.Instance.ResetShell(true);
        AttackActionMgr.Instance.HideIsland();
        AttackActionMgr.Instance.ShowIsland(islandData);
        AttackTargetUser.Hide();
        UISkillSelector.CleanUsing();
        Status = AttackStatus.Ready;
    }


    void ShowEmoji()
    {
        // Without an AttackTargetUser container no emoji is created and _emojiItemGO keeps its
        // previous value.
        if (null == AttackTargetUser.mInstance || null == AttackTargetUser.mInstance.container)
        {
            return;
        }
        _emojiItemGO = EmojiHelper.LoadItem(AttackTargetUser.mInstance.container.transform, Vector3.zero, attackResultData.GetEmojiStatus());
    }

    void ShowConfirm()
    {
        ConfirmParms confirmParams = attackResultData.confirmParams;
        // The result's parameters get this controller's handlers, so either button returns through
        // OnConfirm.
        confirmParams.OnConfirm = OnConfirm;
        confirmParams.OnShare = OnShare;

        StartCoroutine(ConfirmPanel.Show(confirmParams));
    }

    void OnShare()
    {
        if (Status != AttackStatus.Shooted)
        {
            return;
        }
        try
        {
            // The Tencent platform passes the whole island data; other platforms pass only
            // platformUid. Both use TencentCallBack.
            if(Global.platform == Platform.Tencent)
            {
                FriendsController.GetInstance().ShareFriendPanel(attackResultData.confirmParams.shareType, TencentCallBack, currentIslandData);
            }else{
                FriendsController.GetInstance().ShareFriendPanel(attackResultData.confirmParams.shareType, TencentCallBack, currentIslandData.platformUid);
            } 
        }
        catch (Exception ex)
        {
            // Any exception while opening the share panel falls back to confirming, so the session
            // still advances.
            OnConfirm();
            Debug.LogError(ex.StackTrace);
        }
    }

    void TencentCallBack(FriendShareResult result)
    {
        if (result.IsSucc)
        {
            TopTip.Show(Language.GetText("Tencent.share.Succ"), 2);
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "attackShare"));
        }
        // Confirmation follows whether or not the share succeeded; only success shows a tip and
        // records the daily task.
        OnConfirm();
    }

    void PetRepair()
    {
        // Runs only when the result marks a repair and carries repair info; the starfish model is
        // placed at a fixed world position.
        if (attackResultData.isRepair)
        {
            if (attackResultData.repairInfo == null) return;
            GameObject go = UnityEngine.Object.Instantiate(Pet.GetModel(5));
            Starfish starfish = go.GetComponent<Starfish>();
            List<StarFishRepair> starfishList = new List<StarFishRepair>();
            starfishList.Add(attackResultData.repairInfo);
            Hashtable uses = Utils.Hash("modelPos", new Vector3(15.16f, -4.15f, -15.16f),
                                        "repairList", starfishList,
                                        "island", AttackActionMgr.Instance.Island);
            StartCoroutine(starfish.UseSkill(uses));
            // 仅修复
            currentIslandData.buildingHps[GoalBuildingIndex] = attackResultData.repairInfo.to;
        }
    }

    #region Mercy
    /// <summary>
    /// 设置当前地块的建筑
    /// </summary>
    public void SetGoalBuildingIndex(int index)
    {
        GoalBuildingIndex = index;
    }

    /// <summary>
    /// 显示大炮动画并切换到地块守护者岛屿
    /// </summary>
    public IEnumerator ShowProtecterIsland(bool needReChooseBuilding)
    {
        yield return FunPropSpine.Play(FunPropType.Protect.ToString(), true);
        // changingIsland is set here and this coroutine waits until AttackMgr clears it; Status is
        // Ready meanwhile, so building clicks are accepted on the protector's island.
        MonoSingleton<AttackMgr>.Instance.changingIsland = true;
        MonoSingleton<AttackActionMgr>.Instance.HideIsland();
        yield return AttackTargetPanel.Show(Config.MainUITweenDuration, MonoSingleton<AttackMgr>.Instance.protecterData, false);
        AttackTargetPanel.Instance.ShowProtectTips(true);
        MonoSingleton<AttackActionMgr>.Instance.ShowIsland(MonoSingleton<AttackMgr>.Instance.protecterIsland);
        Status = AttackStatus.Ready;
        while (MonoSingleton<AttackMgr>.Instance.changingIsland)
        {
            yield return null;
        }
        if (!needReChooseBuilding)
        {
            AttackSelect.Hide();
        }
        AttackTargetUser.Hide();
        UISkillSelector.Hide();
        // After the island change the cannon plays its failed-shot handling and the selection UI
        // is hidden.
        MonoSingleton<AttackActionMgr>.Instance.Cannon.ShootFail();
    }

    /// <summary>
    /// 显示滑动申请大赦点击界面
    /// </summary>
    public void ShowTriggerMercyConfirm(UnityEngine.Events.UnityAction attackCallback)
    {
        // The first callback continues the attack directly; the second asks the server for mercy
        // and passes the same attack callback to RequestMercy.
        UIMercyConfirm.Show(currentIslandData.mercyParms.money, currentIslandData.nick, attackCallback,
            () => { StartCoroutine(MonoSingleton<AttackMgr>.Instance.RequestMercy(attackCallback)); });
    }

    /// <summary>
    /// 申请大赦成功之后的回调
    /// </summary>
    public IEnumerator OnRequestMercySuccess(JsonData json)
    {
        // Shooted lets the confirm and share handlers act, as after a normal result.
        Status = AttackStatus.Shooted;
        UISkillSelector.CancelCurSkill();
        AttackActionMgr.Instance.Cannon.PetEffectActive(false);
        yield return FunPropSpine.Play(FunPropType.Mercy.ToString(), true);

        // Remaining shots come from the mercy reply, so OnConfirm decides between firing again and
        // going back as usual.
        ParseRemainAttackTime(json);
        ShowConfirm_Mercy(json);

        FriendsController.GetInstance().SendQuietMessage("Mercy", currentIslandData.platformUid, "common", null);
    }

    void ShowConfirm_Mercy(JsonData json)
    {
        // A fresh ConfirmParms is built, since no attack result exists on this path.
        ConfirmParms confirmParams = new ConfirmParms();
        confirmParams.SetInfoForMercy(json, currentIslandData.mercyParms.money);
        confirmParams.OnConfirm = OnConfirm;
        confirmParams.OnShare = OnShare;

        StartCoroutine(ConfirmPanel.Show(confirmParams));
    }
    #endregion

    void ParseRemainAttackTime(JsonData json)
    {
        // Missing keys default to 0, which makes the next OnConfirm go back.
        remainAttackTime = JsonUtils.GetInt(json, "remainFire", 0);
        totalAttackTime = JsonUtils.GetInt(json, "maxFire", 0);
    }

    public void OnAttackRequestSuccess(JsonData json)
    {
        UIMainContext.Instance.SetActive(true, UIMainActiveChannel.Attack);
        // Caching must come first: UsePetSkill and RecordTask both read attackResultData.
        CacheAttackResult(json);
        UsePetSkill();
        RecordTask();
    }
    void CacheAttackResult(JsonData json)
    {
        // The result is bound to the current island and the chosen building index.
        attackResultData = new AttackResultData(json, currentIslandData, GoalBuildingIndex);
        Global.userData.Money.realValue = attackResultData.totalMoney;
        ParseRemainAttackTime(json);
        // 同步岛屿攻击列表剩余次数
        attackInfoData.RefreshTargetList(currentIslandData.uid, currentIslandData.attackTargetType);
    }

    void UsePetSkill()
    {
        // The two checks are independent, so both skills run when both flags are set.
        if (UISkillSelector.isUsingShark)
        {
            Pet.GetData(6).UseSkill(attackResultData.petJson);
        }
        if (UISkillSelector.isUsingElectricEel)
        {
            Pet.GetData(2).UseSkill(attackResultData.petJson);
        }
    }
    void RecordTask()
    {
        if (UISkillSelector.isUsingShark)
        {
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "sharkSkill"));
            // The recorded amount is pet money plus reward money, for example 300 + 200 = 500.
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "sharkAddMoney", "record", attackResultData.petMoney + attackResultData.rewardMoney));
        }
        if (UISkillSelector.isUsingElectricEel)
        {
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "eleSkill"));
            if (!attackResultData.IsDefend)
            {
                EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "eleDestroy"));
            }
        }
        EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "attack"));
        if (attackResultData.isFriend)
        {
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "attackFriend"));
        }
        if (currentIslandData.attackTargetType == 1)
        {
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "revenge"));
        }
        // Reads the HP from AttackActionMgr's island data rather than currentIslandData; exactly 0
        // counts as a destroyed building.
        if (0 == MonoSingleton<AttackActionMgr>.Instance.Island.data.buildingHps[GoalBuildingIndex])
        {
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "destroyBuild"));
        }
        // Shield reduction is recorded on every attack, even when the count is 0.
        EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "decShield", "record", attackResultData.destroyShieldNum));
        DailyTaskModule.RecordMainMission("attack", 1, currentIslandData.attackTargetType.ToString());
    }

    public void OnAttackFail(int ret)
    {
        Status = AttackStatus.Ready;

        // The server return code maps onto AttackFailType; any code not listed falls to
        // FatalError, which goes back.
        AttackFailType type = (AttackFailType)ret;
        switch (type)
        {
            case AttackFailType.WantedFinish:
                // The target is dropped from the revenge list, and the panel and island switch to
                // the next random target.
                attackInfoData.RemoveTargetFromRevengeList(currentIslandData.uid);
                StartCoroutine(AttackTargetPanel.Show(Config.MainUITweenDuration, attackInfoData.randomTargetData, false));
                ChangeIsland(attackInfoData.randomIslandData);
                TopTip.Show(Language.GetText("Toptip.wantedFinish"), 2);
                break;
            case AttackFailType.BuildingDestroy:
                // Marks the building destroyed with HP 0, rebuilds the island and reopens
                // selection; the tip differs when no buildings remain.
                currentIslandData.SetBuildingStatus(GoalBuildingIndex, 0, BuildingStatus.Destroy);
                StartCoroutine(MonoSingleton<AttackActionMgr>.Instance.Island.CreatIsland());
                OnAttackFailToTryAgain();
                if (currentIslandData.IsEmpty)
                {
                    TopTip.Show(Language.GetText("Toptip.targetBuildingDestroyAndNoBuilding"), 2);
                }
                else
                {
                    TopTip.Show(Language.GetText("Toptip.targetBuildingDestroy"), 2);
                }
                break;
            case AttackFailType.FriendChange:
                attackInfoData.RefreshFriendData();
                // Ready was already set at the top, so this assignment raises no second event.
                Status = AttackStatus.Ready;
                ChangeIsland(attackInfoData.randomIslandData);
                MonoSingleton<AttackActionMgr>.Instance.Cannon.ShootFail();
                UIMainContext.Instance.SetActive(false, UIMainActiveChannel.Attack);
                StartCoroutine(AttackTargetPanel.Show(Config.MainUITweenDuration, attackInfoData.randomTargetData, false));
                StartCoroutine(AttackSelect.Show(attackInfoData.randomIslandData));
                AttackTargetPanel.Instance.ShowProtectTips(false);
                // The skill selector reappears only when no pet skill is in use.
                if(!UISkillSelector.isUsingPet)
                {
                    CoroutineProxy.Start(UISkillSelector.Show());
                }
                break;
            default:
                FatalError("Request failed.");
                break;
        }
    }

    public void OnAttackFailToTryAgain()
    {
        Status = AttackStatus.Ready;
        MonoSingleton<AttackActionMgr>.Instance.Cannon.ShootFail();
        UIMainContext.Instance.SetActive(false, UIMainActiveChannel.Attack);
        // The panel is shown with a null target, while selection reopens on the island already
        // displayed.
        StartCoroutine(AttackTargetPanel.Show(Config.MainUITweenDuration, null, false));
        StartCoroutine(AttackSelect.Show(MonoSingleton<AttackActionMgr>.Instance.Island.data));
        AttackTargetPanel.Instance.ShowProtectTips(false);
        if (!UISkillSelector.isUsingPet)
        {
            CoroutineProxy.Start(UISkillSelector.Show());
        }
    }

    public void FatalError(string message)
    {
        Debug.LogError(message);
        // Back starts only when no return is in progress and a session is active, so repeated
        // errors trigger it once.
        if (Status != AttackStatus.Backing && Status != AttackStatus.Inactive)
        {
            StartCoroutine(Back());
        }
    }

    /// <summary>
    /// 当前进攻目标列表是否有可以攻击的列表
    /// </summary>
    public bool HasFriendToAttack()
    {
        // Reports false when no session data exists rather than throwing.
        if (null == attackInfoData)
            return false;
        return attackInfoData.friendList.Count > 0;
    }

    static public bool HasWantedGuideInfo
    {
        get
        {
            // True only when a controller exists, holds session data and that data has a
            // wanted-guide target.
            if (null == Instance || null == Instance.attackInfoData || null == Instance.attackInfoData.wantedGuideTargetData)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Server return codes handled by OnAttackFail.
    /// </summary>
    public enum AttackFailType
    {
        WantedFinish = -181,
        BuildingDestroy = -210,
        FriendChange = -104,
    }
}
