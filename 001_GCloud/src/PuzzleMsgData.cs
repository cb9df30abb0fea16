/*
 * Turns one JSON puzzle message into fields, looking up the sender friend by uid and writing the
 * message's star value onto that friend.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using LitJson;

public class PuzzleMsgData
{
	//发件人 朋友数据
	public FriendData friendData;
	//拼图类型 1 拼副本 2 bingo 3 2048
	public int type;
	//拼图ID
	public int picId;
	//发送消息时间
	public int time;
	//所在房间性别分类
	public SexClassify.Sex sex;

	public PuzzleMsgData(JsonData json)
	{
		int uid = JsonUtils.GetInt(json, "uid", 0);
		friendData = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(uid);
		friendData.SetStar(JsonUtils.GetInt(json, "star", 0));
		type = JsonUtils.GetInt(json, "type", 0);
		picId = JsonUtils.GetInt(json, "picId", 0);
		time = JsonUtils.GetInt(json, "time", 0);
		// Only "m" yields male; any other or missing value yields female.
		sex = JsonUtils.GetString(json,"sex",string.Empty) == "m" ? SexClassify.Sex.male : SexClassify.Sex.female;
	}

}
