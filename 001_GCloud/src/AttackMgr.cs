/*
 * Runs the client side of an attack on another player's island as a singleton that drives
 * coroutines over HTTP. RequestIslandInfo fetches a chosen target's island and passes it to
 * AttackActionMgr. PreCheckBeforeAttack gates the attack on friend relations, protection and
 * mercy. RequestShoot posts the attack for AttackController's current island and passes the reply
 * to OnRequestAttackResult. A reply with "umbrella" stores the original target and builds
 * protecterIsland from its "fireTarget", which makes IsAttackingProtecter true, so the next form
 * and relation check refer to the original target; ClearProtectInfo ends this on failure and on
 * reset.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System;
using LitJson;

public class AttackMgr : MonoSingleton<AttackMgr>
{
    /// <summary>
    /// True only while an attack request waits for its reply; a second RequestShoot in that window
    /// logs an error and does nothing.
    /// </summary>
    private bool _requestingShoot = false;
    /// <summary>
    /// Uid of the island whose attack triggered protection, or -1 when there is none; it is sent as
    /// "preUid" and used for friend checks while IsAttackingProtecter is true.
    /// </summary>
    private int _preTargetUid;
    private string _preTargetPlatformUid;

    public bool changingIsland = false;

    public string preTargetName;
    public IslandData protecterIsland = null;
    public AttackTargetData protecterData = null;
    private static XLua.__Gen_Hotfix_Delegate6 _c__Hitfix0_ctor;

    /// <summary>
    /// The XLua constructor delegate, if set, runs after the base constructor.
    /// </summary>
    public AttackMgr() : base()
    {
        if (AttackMgr._c__Hitfix0_ctor != null)
        {
            AttackMgr._c__Hitfix0_ctor(this);
        }
    }

    static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnAwake;
    protected override void OnAwake()
    {
        if (__Hitfix0_OnAwake != null)
        {
            __Hitfix0_OnAwake(this);
            return;
        }

        base.OnAwake();

        // Awake starts from a cleared state, with no shoot in flight and no protecter.
        this.ClearDataAndStatus();
    }

    static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_ClearDataAndStatus;
    public override void ClearDataAndStatus()
    {
        if (__Hitfix0_ClearDataAndStatus != null)
        {
            __Hitfix0_ClearDataAndStatus(this);
            return;
        }

        base.ClearDataAndStatus();

        this._requestingShoot = false;

        this.changingIsland = false;

        this.ClearProtectInfo();
    }

    static XLua.__Gen_Hotfix_Delegate163 __Hitfix0_RequestIslandInfo;
    public IEnumerator RequestIslandInfo(AttackTargetData targetData, int targetTab)
    {
        // Each method here first checks its XLua hotfix delegate; when it is set, the call is
        // forwarded and the C# body is skipped. Coroutine methods then return the delegate's
        // enumerator instead of the private routine.
        if (__Hitfix0_RequestIslandInfo != null)
        {
            return __Hitfix0_RequestIslandInfo(this, targetData, targetTab);
        }

        return RequestIslandInfoRoutine(targetData, targetTab);
    }

    private IEnumerator RequestIslandInfoRoutine(AttackTargetData targetData, int targetTab)
    {
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("puid", targetData.uid);
        wwwForm.AddField("weaponType", 1);
        HTTPOperation planetOp = HTTP.Submit("userplanet/get/", wwwForm);
        yield return planetOp;

        LitJson.JsonData responseJson = planetOp.GetJsonData();

        // On success the uid, nick, head, tab and type come from the chosen target, not the
        // response, so later shoot forms carry the tab and type the player chose from.
        if (JsonUtils.GetRequestRet(responseJson) == 0)
        {
            IslandData islandData = new IslandData();
            islandData.Parse(responseJson);

            islandData.uid = targetData.uid;
            islandData.nick = targetData.nick;
            islandData.head = targetData.head;
            islandData.headUrl = targetData.headUrl;
            islandData.attackTargetTab = targetTab;
            islandData.attackTargetType = targetData.type;
            if (targetData.type == AttackTargetData.TYPE_SECOND_DEGREE_FRIEND)
            {
                // Parent friend uids are copied only for second-degree targets;
                // IsAttackRelationValid and the shoot form both read them.
                islandData.parentFriendUidList = targetData.parentFriendUidList;
            }

            MonoSingleton<AttackActionMgr>.Instance.ShowIsland(islandData);
        }
        else
        {
            // On failure the target selection is reset and ShowIsland receives null.
            NetUtils.BadNetwork();
            AttackTargetPanel.Instance.ResetTargetUser();
            MonoSingleton<AttackActionMgr>.Instance.ShowIsland(null);
        }
    }

    static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_PreCheckBeforeAttack;
    public bool PreCheckBeforeAttack(UnityEngine.Events.UnityAction attackCallback)
    {
        if (__Hitfix0_PreCheckBeforeAttack != null)
        {
            return __Hitfix0_PreCheckBeforeAttack(this, attackCallback);
        }

        // Checks run in order: relation, then protection, then mercy. An invalid relation fires
        // PetUseSkill with ret -1 and fails the attack with code -104.
        if (!this.IsAttackRelationValid(AttackController.Instance.currentIslandData))
        {
            EventCenter.Invoke("PetUseSkill", Utils.Hash("ret", -1));
            AttackController.Instance.OnAttackFail(-104);
            return false;
        }

        // A protected island skips the mercy prompt and is allowed at once.
        if (AttackController.Instance.currentIslandData.isBeProtected)
        {
            return true;
        }

        if (AttackController.Instance.currentIslandData.mercyParms.hasMercy)
        {
            // attackCallback goes to the mercy confirmation and false is returned, so the caller
            // does not attack now.
            AttackController.Instance.ShowTriggerMercyConfirm(attackCallback);
            return false;
        }

        return true;
    }

    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_RequestMercy;
    public IEnumerator RequestMercy(UnityEngine.Events.UnityAction requestFailCallback)
    {
        if (__Hitfix0_RequestMercy != null)
        {
            return __Hitfix0_RequestMercy(this, requestFailCallback);
        }

        return RequestMercyRoutine(requestFailCallback);
    }

    private IEnumerator RequestMercyRoutine(UnityEngine.Events.UnityAction requestFailCallback)
    {
        WWWForm form = new WWWForm();
        form.AddField("fuid", AttackController.Instance.currentIslandData.uid);

        HTTPOperation op = HTTP.Submit("funWay/acceptMercy/", form);
        yield return op;

        JsonData json = op.GetJsonData();
        if (JsonUtils.GetRequestRet(json) == 0)
        {
            // 直接发动技能
            EventCenter.Invoke("PetUseSkill", Utils.Hash("ret", -1, "mercy", true));

            JsonData data = JsonUtils.GetJson(json, "data");
            // realValue is set from the response before the success coroutine runs, and
            // ResumeValue is called only after that coroutine completes.
            Global.userData.Money.realValue = JsonUtils.GetInt(data, "money", 0);
            yield return AttackController.Instance.OnRequestMercySuccess(json);
            Global.userData.Money.ResumeValue();
        }
        else
        {
            TopTip.Show(Language.GetText("Funprop.Mercy.fail"), 2.0f);
            requestFailCallback();
        }
    }

    static XLua.__Gen_Hotfix_Delegate99 __Hitfix0_RequestShoot;
    public IEnumerator RequestShoot(int goalBuildingIndex)
    {
        if (__Hitfix0_RequestShoot != null)
        {
            return __Hitfix0_RequestShoot(this, goalBuildingIndex);
        }

        return RequestShootRoutine(goalBuildingIndex);
    }

    private IEnumerator RequestShootRoutine(int goalBuildingIndex)
    {
        // With a request already in flight or no current island, nothing is sent.
        if (_requestingShoot || AttackController.Instance.currentIslandData == null)
        {
            Debug.LogError(string.Format("Can not request shoot. requesting: {0}  currentIslandData: {1}", this._requestingShoot, AttackController.Instance.currentIslandData == null));
        }
        else
        {
            IslandData islandData = AttackController.Instance.currentIslandData;
            // The building index is sent 1-based, e.g. index 0 becomes "id" 1.
            HTTPOperation request = HTTP.Submit("userweapon/attack/", GetRequestShootWWWForm(islandData, goalBuildingIndex + 1));
            // The flag covers only the wait for the reply and is cleared before result handling
            // starts.
            _requestingShoot = true;
            yield return request;
            _requestingShoot = false;
            // Result handling runs as its own coroutine, with StartShoot as the play-attack
            // handler.
            StartCoroutine(OnRequestAttackResult(request.GetJsonData(), AttackController.Instance.StartShoot));
        }
    }

    static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_IsAttackRelationValid;
    public bool IsAttackRelationValid(IslandData islandData)
    {
        if (__Hitfix0_IsAttackRelationValid != null)
        {
            return __Hitfix0_IsAttackRelationValid(this, islandData);
        }

        switch (islandData.attackTargetType)
        {
            case AttackTargetData.TYPE_FRIEND:
                // While IsAttackingProtecter is true, friendship is checked against the original
                // target saved in _preTargetUid rather than islandData.uid.
                int targetUidToCheck = IsAttackingProtecter ? _preTargetUid : islandData.uid;
                if (!MonoSingleton<FriendMgr>.Instance.HasFriendButUnion(targetUidToCheck))
                {
                    TopTip.Show(Language.GetText("AttackTarget.FriendChanged"), 2.0f);
                    return false;
                }
                break;
            case AttackTargetData.TYPE_SECOND_DEGREE_FRIEND:
                // An empty parent list fails before FriendMgr is consulted.
                if (islandData.parentFriendUidList.Count <= 0
                || !MonoSingleton<FriendMgr>.Instance.HasAnyoneFriendInUidList(islandData.parentFriendUidList))
                {
                    TopTip.Show(Language.GetText("AttackTarget.FriendChanged"), 2.0f);
                    return false;
                }
                break;
        }

        // Target types other than friend and second-degree friend are always valid.
        return true;
    }

    static XLua.__Gen_Hotfix_Delegate164 __Hitfix0_GetRequestShootWWWForm;
    public WWWForm GetRequestShootWWWForm(IslandData islandData, int goalBuildingIndex)
    {
        if (__Hitfix0_GetRequestShootWWWForm != null)
        {
            return __Hitfix0_GetRequestShootWWWForm(this, islandData, goalBuildingIndex);
        }

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("puid", islandData.uid);     // target island belongs
        wwwForm.AddField("tab", islandData.attackTargetTab);
        wwwForm.AddField("id", goalBuildingIndex);              // building index
        wwwForm.AddField("type", islandData.attackTargetType);

        // FriendMgr picks the uid sent as "tofrienduid" from the island's parent friend list.
        if (islandData.attackTargetType == AttackTargetData.TYPE_SECOND_DEGREE_FRIEND)
        {
            wwwForm.AddField("tofrienduid", MonoSingleton<FriendMgr>.Instance.GetFriendUidFromList(islandData.parentFriendUidList));
        }

        // "wantGuide" is sent only when a type-3 wanted-guide target exists and its island uid
        // matches the island being attacked.
        if (AttackController.Instance.attackInfoData.wantedGuideTargetData != null
            && AttackController.Instance.attackInfoData.wantedGuideTargetData.type == 3
            && AttackController.Instance.attackInfoData.wantedGuideIslandData.uid == islandData.uid)
        {
            wwwForm.AddField("wantGuide", 1);
        }

        if (UISkillSelector.isUsingPet)
        {
            wwwForm.AddField("pid", UISkillSelector.usingId);
        }

        // In protecter mode the original target's uid goes along as "preUid".
        if (IsAttackingProtecter)
        {
            wwwForm.AddField("preUid", _preTargetUid);
        }

        return wwwForm;
    }

    static XLua.__Gen_Hotfix_Delegate138 __Hitfix0_OnRequestAttackResult;
    public IEnumerator OnRequestAttackResult(JsonData json, Action<StartPlayAttackParams> startPlayAttackHandler, bool needReChooseBuilding = true)
    {
        if (__Hitfix0_OnRequestAttackResult != null)
        {
            return __Hitfix0_OnRequestAttackResult(this, json, startPlayAttackHandler, needReChooseBuilding);
        }

        return OnRequestAttackResultRoutine(json, startPlayAttackHandler, needReChooseBuilding);
    }

    private IEnumerator OnRequestAttackResultRoutine(JsonData json, Action<StartPlayAttackParams> startPlayAttackHandler, bool needReChooseBuilding)
    {
        // A missing reply or one without "ret" is sent to the try-again path, while a nonzero ret
        // goes to OnAttackFail with that code; both clear protect info first.
        if ((json == null || !json.Keys.Contains("ret")))
        {
            this.ClearProtectInfo();
            AttackController.Instance.OnAttackFailToTryAgain();
            yield break;
        }
        if (JsonUtils.GetRequestRet(json) != 0)
        {
            this.ClearProtectInfo();
            AttackController.Instance.OnAttackFail(JsonUtils.GetRequestRet(json));
            yield break;
        }

        if (this.IsAttackingProtecter)
        {
            // In protecter mode, a quiet "Protect" message goes to the original target's platform
            // uid.
            FriendsController.GetInstance().SendQuietMessage("Protect", new List<string> { this._preTargetPlatformUid }, "common", (ShareCallback)null);
        }

        // The "umbrella" key alone decides whether protection triggered.
        bool triggerProtectProp = json.Keys.Contains("umbrella");
        if (!triggerProtectProp)
        {
            AttackController.Instance.OnAttackRequestSuccess(json);
        }
        else
        {
            yield return OnTriggerProtectProp(json, needReChooseBuilding);
        }

        // The handler is skipped only when protection triggered and a building must be re-chosen.
        // E.g. "umbrella" with needReChooseBuilding true shows the protecter island and stops
        // there; with false, playback starts with isTriggerProtectProp true.
        if (!triggerProtectProp || !needReChooseBuilding)
        {
            startPlayAttackHandler(new StartPlayAttackParams(json, triggerProtectProp));
        }
    }

    static XLua.__Gen_Hotfix_Delegate165 __Hitfix0_OnTriggerProtectProp;
    private IEnumerator OnTriggerProtectProp(JsonData json, bool needReChooseBuilding)
    {
        if (__Hitfix0_OnTriggerProtectProp != null)
        {
            return __Hitfix0_OnTriggerProtectProp(this, json, needReChooseBuilding);
        }

        return OnTriggerProtectPropRoutine(json, needReChooseBuilding);
    }

    private IEnumerator OnTriggerProtectPropRoutine(JsonData json, bool needReChooseBuilding)
    {
        // The original target's uid, platform uid and name are saved from currentIslandData before
        // the protecter island is shown; "siteuid" defaults to an empty string.
        IslandData protecterParentIslandData = AttackController.Instance.currentIslandData;
        this._preTargetUid = protecterParentIslandData.uid;
        this._preTargetPlatformUid = JsonUtils.GetString(json, "siteuid", string.Empty);
        this.preTargetName = protecterParentIslandData.nick;

        JsonData fireTargetJson = JsonUtils.GetJson(json, "fireTarget");
        this.protecterData = new AttackTargetData();
        this.protecterData.Parse(fireTargetJson);

        this.protecterIsland = new IslandData();
        this.protecterIsland.Parse(fireTargetJson);
        // The protecter island takes the original target's type and parent friend list, so
        // relation checks and the shoot form keep the original's rules.
        this.protecterIsland.attackTargetType = protecterParentIslandData.attackTargetType;
        this.protecterIsland.parentFriendUidList = protecterParentIslandData.parentFriendUidList;

        yield return AttackController.Instance.ShowProtecterIsland(needReChooseBuilding);
    }

    static XLua.__Gen_Hotfix_Delegate1 __Hitfix0_get_IsAttackingProtecter;
    public bool IsAttackingProtecter
    {
        get
        {
            if (__Hitfix0_get_IsAttackingProtecter != null)
            {
                return __Hitfix0_get_IsAttackingProtecter(this);
            }

            // protecterIsland alone decides protecter mode.
            return null != this.protecterIsland;
        }
    }

    static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_ClearProtectInfo;
    public void ClearProtectInfo()
    {
        if (__Hitfix0_ClearProtectInfo != null)
        {
            __Hitfix0_ClearProtectInfo(this);
            return;
        }

        // -1 marks that there is no original target; preTargetName and _preTargetPlatformUid keep
        // their old values.
        this._preTargetUid = -1;
        this.protecterIsland = null;
        this.protecterData = null;
    }
}
