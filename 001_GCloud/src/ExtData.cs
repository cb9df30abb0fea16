/*
 * Builds an extension activity entry from JSON with open, start, end and flick values and a new
 * DungeonInviteData. A box entry also takes its visibility from OnlineBoxData.
 */
using LitJson;
using System;
public class ExtData : ActivityCenterDataBase
{
    public int open;
    public string start;
    public string end;
    public int flick;
    public bool isShow;
    public DungeonInviteData dungeonInviteData;
    public ExtData(JsonData json)
        : base(json)
    {
        isShow = true;
        dungeonInviteData = new DungeonInviteData();
        open = JsonUtils.GetInt(json, "open");
        start = JsonUtils.GetString(json, "start");
        end = JsonUtils.GetString(json, "end");
        flick = JsonUtils.GetInt(json, "flick");

        //通用结构目前发现只有礼品盒有特殊需求,如果还有特殊数据请第二次继续添加判断
        if(id.Equals("box"))
        {
            // SetData must run before IsShow is read, so that visibility reflects this JSON.
            OnlineBoxData.Instance.SetData(json);
            isShow = OnlineBoxData.Instance.IsShow;
        }
    }
}
