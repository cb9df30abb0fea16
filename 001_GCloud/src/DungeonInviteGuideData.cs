/*
 * A lazily created singleton that reads a guide flag from the server's JSON and starts the dungeon
 * invite guide.
 */
using LitJson;


public class DungeonInviteGuideData
{  
	private static DungeonInviteGuideData mInstance;  
	public JsonData RewardJson = null;

	public static DungeonInviteGuideData Instance
	{
		get
		{
			if(mInstance == null)
			{
				mInstance = new DungeonInviteGuideData();
			}
			return mInstance;
		}
	}

	// 解析服务器返回的引导json
	public void ParseGuide(JsonData json){
		// When dunGuide is 1 and no guide is running, the join remaining HP is first set to uid
		// 0's damage.
		if(JsonUtils.GetInt(json,"dunGuide",0) == 1){
			if(!DungeonInviteGuide.IsGuiding){
				DungeonData.dataBase.joinRemainHp = DungeonData.dataBase.GetDamageInfoFromUid(0).damage;
				DungeonInviteGuide.StartGuide();
			}
		}
	}

}
