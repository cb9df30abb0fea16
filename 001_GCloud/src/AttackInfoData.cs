/*
 * Builds the attack-target selection data from the "fireTarget" object of a server response and
 * keeps it current as attacks happen. The constructor fills one random target, an optional
 * wanted-guide target, four target lists (wanted, revenge, friend, second-degree friend) and two
 * reward amounts. Each entry is an AttackTargetData whose type is set after it is parsed. Later
 * calls change this state in place: RefreshRandomTarget swaps the random target from a new
 * response, RefreshTargetList removes a revenge entry or marks a second-degree friend as attacked,
 * and RefreshFriendData re-runs each friend's setup.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttackInfoData
{
    /// <summary>
    /// Holds only the "fireTarget" sub-object, not the whole response; RefreshRandomTarget replaces
    /// it.
    /// </summary>
    public LitJson.JsonData originalJson;
    public IslandData randomIslandData;
    public IslandData wantedGuideIslandData;
    public AttackTargetData randomTargetData;
    public AttackTargetData wantedGuideTargetData;
    /// <summary>
    /// When a wanted-guide target exists, it is added first, ahead of the "tongji" entries from the
    /// revenge object.
    /// </summary>
    public List<AttackTargetData> wantedTargetList;
    public List<AttackTargetData> revengeTargetList;
    public List<AttackTargetData> friendList;
    public List<AttackTargetData> secondDegreeFriendList;
    public int attackFriendExtraMoney;
    public int attackWantedExtraMoney;

    /// <summary>
    /// When set, this XLua delegate runs after the constructor body has filled every field and gets
    /// the same json, so it adjusts the parsed result rather than replacing the body.
    /// </summary>
    private static XLua.__Gen_Hotfix_Delegate12 _c__Hitfix0_ctor;

    public AttackInfoData(LitJson.JsonData json)
    {
        wantedTargetList = new List<AttackTargetData>();
        revengeTargetList = new List<AttackTargetData>();
        friendList = new List<AttackTargetData>();
        secondDegreeFriendList = new List<AttackTargetData>();

        // The random island and the random target are both parsed from this same object.
        originalJson = json["fireTarget"];

        randomIslandData = new IslandData();
        randomIslandData.Parse(this.originalJson);

        this.randomTargetData = new AttackTargetData();
        this.randomTargetData.Parse(originalJson);
        this.randomTargetData.SetType(AttackTargetData.TYPE_RANDOM);

        // The wanted-guide block is optional; without it both wantedGuide fields stay null, and
        // AttackMgr.GetRequestShootWWWForm checks wantedGuideTargetData for null before comparing
        // uids.
        LitJson.JsonData wantGuideData = JsonUtils.GetJson(this.originalJson, "wantGuide");
        if (wantGuideData != null)
        {
            this.wantedGuideIslandData = new IslandData();
            wantedGuideIslandData.Parse(wantGuideData);
            // The island and the target both get type 3, the same value given to the "tongji"
            // entries below.
            wantedGuideIslandData.attackTargetType = 3;

            this.wantedGuideTargetData = new AttackTargetData();
            wantedGuideTargetData.Parse(wantGuideData);
            wantedGuideTargetData.SetType(3);

            this.wantedTargetList.Add(this.wantedGuideTargetData);

            // The name is set after parsing, so any parsed srcname is replaced by the localized
            // text.
            wantedGuideTargetData.srcname = Language.GetText("UI.FreeSpins.Boom");
        }

        // The wanted "tongji" array, the revenge "list" array and the wanted reward all come from
        // this "revenge" object.
        LitJson.JsonData revengeData = JsonUtils.GetJson(this.originalJson, "revenge");
        LitJson.JsonData[] wantedArray = JsonUtils.GetArray(revengeData, "tongji");
        for (int i = 0, imax = wantedArray.Length; i < imax; ++i)
        {
            AttackTargetData targetData = new AttackTargetData();
            targetData.Parse(wantedArray[i]);
            targetData.SetType(3);

            this.wantedTargetList.Add(targetData);
        }

        LitJson.JsonData[] revengeArray = JsonUtils.GetArray(revengeData, "list");
        for (int i = 0, imax = revengeArray.Length; i < imax; ++i)
        {
            AttackTargetData targetData = new AttackTargetData();
            targetData.Parse(revengeArray[i]);
            targetData.SetType(AttackTargetData.TYPE_REVENGE);

            this.revengeTargetList.Add(targetData);
        }

        LitJson.JsonData[] friendArray = JsonUtils.GetArray(this.originalJson, "friend");
        for (int i = 0, imax = friendArray.Length; i < imax; ++i)
        {
            AttackTargetData targetData = new AttackTargetData();
            // Friend and second-degree entries use their own parse methods instead of Parse.
            targetData.ParseForFriend(friendArray[i]);
            targetData.SetType(AttackTargetData.TYPE_FRIEND);

            this.friendList.Add(targetData);
        }

        LitJson.JsonData[] secondDegreeFriendArray = JsonUtils.GetArray(this.originalJson, "tofriends");
        for (int i = 0, imax = secondDegreeFriendArray.Length; i < imax; ++i)
        {
            AttackTargetData targetData = new AttackTargetData();
            targetData.ParseSecondDegreeFriend(secondDegreeFriendArray[i]);
            targetData.SetType(AttackTargetData.TYPE_SECOND_DEGREE_FRIEND);

            this.secondDegreeFriendList.Add(targetData);
        }

        // The friend reward falls back to 0 when "money" is absent, but the wanted reward falls
        // back to 300000, e.g. a "tongji_reward" with no "money" key yields 300000.
        this.attackFriendExtraMoney = JsonUtils.GetInt(JsonUtils.GetJson(this.originalJson, "attackFriendReward"), "money", 0);
        this.attackWantedExtraMoney = JsonUtils.GetInt(JsonUtils.GetJson(revengeData, "tongji_reward"), "money", 300000);

        if (AttackInfoData._c__Hitfix0_ctor != null)
        {
            AttackInfoData._c__Hitfix0_ctor(this, json);
        }
    }

    static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_RefreshFriendData;
    public void RefreshFriendData()
    {
        if (__Hitfix0_RefreshFriendData != null)
        {
            __Hitfix0_RefreshFriendData(this);
            return;
        }

        for (int i = 0, imax = this.friendList.Count; i < imax; ++i)
        {
            this.friendList[i].SetupFriendData();
        }
    }

    static XLua.__Gen_Hotfix_Delegate12 __Hitfix0_RefreshRandomTarget;
    public void RefreshRandomTarget(LitJson.JsonData json)
    {
        if (__Hitfix0_RefreshRandomTarget != null)
        {
            __Hitfix0_RefreshRandomTarget(this, json);
            return;
        }

        // A response without "fireTarget" sets the random target to null. Otherwise an existing
        // target object is reused and re-parsed, and a newly created one gets TYPE_RANDOM first.
        // randomIslandData is re-parsed in place and is never set to null here.
        this.originalJson = JsonUtils.GetJson(json, "fireTarget");
        if (this.originalJson == null)
        {
            this.randomTargetData = null;
        }
        else
        {
            if (this.randomTargetData == null)
            {
                this.randomTargetData = new AttackTargetData();
                this.randomTargetData.SetType(AttackTargetData.TYPE_RANDOM);
            }
            this.randomIslandData.Parse(this.originalJson);
            this.randomTargetData.Parse(this.originalJson);
        }
    }

    static XLua.__Gen_Hotfix_Delegate60 __Hitfix0_RefreshTargetList;
    public void RefreshTargetList(int targetUid, int targetType)
    {
        if (__Hitfix0_RefreshTargetList != null)
        {
            __Hitfix0_RefreshTargetList(this, targetUid, targetType);
            return;
        }

        // Uid 0 is ignored. Only revenge and second-degree types change anything; every other
        // type, friends included, falls through the switch.
        if (targetUid == 0)
            return;

        switch (targetType)
        {
            case AttackTargetData.TYPE_REVENGE:
                this.RemoveTargetFromRevengeList(targetUid);
                break;
            case AttackTargetData.TYPE_SECOND_DEGREE_FRIEND:
                this.RefreshSecondDegreeFriendStatus(targetUid);
                break;
        }
    }

    static XLua.__Gen_Hotfix_Delegate48 __Hitfix0_RemoveTargetFromRevengeList;
    public void RemoveTargetFromRevengeList(int targetUid)
    {
        if (__Hitfix0_RemoveTargetFromRevengeList != null)
        {
            __Hitfix0_RemoveTargetFromRevengeList(this, targetUid);
            return;
        }

        // Removes only the first matching entry. The break is required because imax is cached, so
        // continuing after RemoveAt could index past the shortened list.
        for (int i = 0, imax = this.revengeTargetList.Count; i < imax; ++i)
        {
            if (this.revengeTargetList[i].uid == targetUid)
            {
                this.revengeTargetList.RemoveAt(i);
                break;
            }
        }
    }

    static XLua.__Gen_Hotfix_Delegate48 __Hitfix0_RemoveTargetFromWantedList;
    private void RemoveTargetFromWantedList(int targetUid)
    {
        if (__Hitfix0_RemoveTargetFromWantedList != null)
        {
            __Hitfix0_RemoveTargetFromWantedList(this, targetUid);
            return;
        }

        // Uses the same first-match removal, with the same reason for the break.
        for (int i = 0, imax = this.wantedTargetList.Count; i < imax; ++i)
        {
            if (this.wantedTargetList[i].uid == targetUid)
            {
                this.wantedTargetList.RemoveAt(i);
                break;
            }
        }
    }

    static XLua.__Gen_Hotfix_Delegate48 __Hitfix0_RefreshSecondDegreeFriendStatus;
    private void RefreshSecondDegreeFriendStatus(int targetUid)
    {
        if (__Hitfix0_RefreshSecondDegreeFriendStatus != null)
        {
            __Hitfix0_RefreshSecondDegreeFriendStatus(this, targetUid);
            return;
        }

        for (int i = 0, imax = this.secondDegreeFriendList.Count; i < imax; ++i)
        {
            if (this.secondDegreeFriendList[i].uid == targetUid)
            {
                // The entry stays in the list; only the first entry with this uid gets its flag
                // set.
                this.secondDegreeFriendList[i].hasBeenAttacked = true;
                break;
            }
        }
    }
}
