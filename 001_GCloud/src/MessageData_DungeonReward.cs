/*
 * Builds a dungeon boss-defeat reward message with fixed localized texts and a handle button that
 * always shows, and raises ActivitiesUpdate with the dungeon notice flag as soon as it is built.
 */
using LitJson;

/// <summary>
/// 副本奖励
/// </summary>
public class MessageData_DungeonReward : MessageData
{
    public MessageData_DungeonReward(JsonData json) : base(json)
    {
        iconKey = "selfWanted";
        name = Language.GetText("UI.msg.DungeonDefeatBossReward");
        headPic = "HeadOctopus";
        msg = Language.GetText("UI.msg.DungeonReward");
        EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "dungeon", "notice", true));
    }

    public override bool IsShowStarNum()
    {
        return false;
    }

    public override string GetHandleButtonText()
    {
        return Language.GetText("UI.msg.DungeonBtnDsc.Reward");
    }

    public override bool IsShowHandleButton()
    {
        return true;
    }

    public override string ShowName
    {
        get { return name; }
    }
}
