/*
 * Builds a dungeon invite message from the JSON isopen flag. When the dungeon is open, the text
 * names the boss and the handle button shows. Otherwise, the text gives the star level needed to
 * unlock the dungeon and the button is hidden. Building it also raises ActivitiesUpdate with the
 * dungeon notice flag.
 */
using LitJson;

/// <summary>
/// 副本邀请
/// </summary>
public class MessageData_DungeonInvite : MessageData
{
    public bool isOpen;

    public MessageData_DungeonInvite(JsonData json) : base(json)
    {
        iconKey = "selfWanted";
        name = Language.GetText("UI.msg.DungeonFriends");
        headPic = "HeadOctopus";
        // Only the value 1 counts as open; a missing key defaults to 0, which means closed.
        isOpen = JsonUtils.GetInt(json, "isopen", 0) == 1;
        if (isOpen)
        {
            msg = string.Format(Language.GetText("UI.msg.DungeonNotice"), Language.GetText("UI.Dungeon.BossName"));
        }
        else
        {
            msg = string.Format(Language.GetText("UI.msg.DungeonNoticeLackOfLevel"), MonoSingleton<FucUnlockMgr>.Instance.GetUnlockDataById("dungeon").star);  
        }
        EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "dungeon", "notice", true));
    }

    public override bool IsShowStarNum()
    {
        return false;
    }

    public override string GetHandleButtonText()
    {
        return isOpen ? Language.GetText("UI.msg.DungeonBtnDsc") : Language.GetText("UI.msg.DungeonBtnDsc.LackOfLevel");
    }

    public override bool IsShowHandleButton()
    {
        return isOpen;
    }
    public override string ShowName
    {
        get { return name; }
    }
}
