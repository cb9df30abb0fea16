/*
 * Holds one player's island: five building levels with their health, the upgrade price table, the
 * shield and profile fields. Parse merges a server JSON object into the instance and hands
 * building data to ParseBuildings. isCompleted, IsEmpty and GetBuildingStatus read the buildings
 * and buildingHps arrays, so ParseBuildings must fill those arrays before they are queried.
 * GetTotalPrice combines levels, health and prices into one value for the island.
 */
using UnityEngine;
using System.Collections.Generic;

using LitJson;//For JsonData

//玩家岛屿五格建筑类
public class IslandData
{
	public const int BuildingMaxLevel   = 5;
    public const int buildingCount      = 5;
    public const int maxShield = 3;

	public string nick;
    public int uid;
    public int islandId;
    // buildings[]的值代表建筑等级
    public int[]    buildings;
    public float[]  buildingHps;
    public int[,]   prices;
    public int      shield;
    public int      preShield;
    public int      fullShield;
    public int      head;
    public string   headUrl;
    public string   platformUid;
    public List<int> parentFriendUidList = new List<int>();
    public int      attackTargetTab;
    public int      attackTargetType;
    public bool     isShowNotify;
    public string shareRewardKey = string.Empty;
    public int shareRewardNum = 0;
    public FriendProtectPropStatus protectStatus;//保护伞状态
    public bool isBeProtected;
    public UIMercyShowParms mercyParms = new UIMercyShowParms();

    // 找新岛
    public bool TryFindNewIsland(JsonData json = null)
    {
        // A new island can be found only when every building is at max level and undamaged, and
        // the island id is below the player's highest; the JSON is passed on unchanged with the
        // event.
        bool canFind = isCompleted && islandId < Global.userData.maxIslandId;

        if (canFind)
            EventCenter.Invoke("FindNewIsland", json);

        return canFind;
    }

    // 解析数据，包括岛屿等级，头像，盾牌耐久度等等
    public void Parse(JsonData json)
    {
        // Each current value is passed as the default, so keys absent from the JSON leave the
        // field as it was.
        uid         = JsonUtils.GetInt(   json, "uid",     uid);
        nick        = JsonUtils.GetString(json, "name",    nick);
        head        = JsonUtils.GetInt(   json, "cur_pic", head);
        headUrl     = JsonUtils.GetString(json, "fbpic",   headUrl);

        mercyParms.Parse(json);
        // platformUid is updated only when the mercy data reports mercy; otherwise it keeps its
        // previous value.
        if(mercyParms.hasMercy)
            platformUid = JsonUtils.GetString(json, "siteuid", string.Empty);

        isBeProtected = 1 == JsonUtils.GetInt(json, "beProtect", 0);
        ParseBuildings(JsonUtils.GetJson(json, "planet"));

        JsonData planetConfig = JsonUtils.GetJson(   json,   "planetConfig");

        if (planetConfig != null)
        {
            // The table is rebuilt only when planetConfig is present; otherwise the previous
            // prices remain. Rows are buildings and columns are level steps, both read from the
            // 5x5 price array. Only the local player's own island passes the config on to payment
            // rates and the handbook.
            prices = new int[buildingCount, buildingCount];

            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    prices[i, j] = JsonUtils.ToInt(JsonUtils.GetJson(planetConfig, "price")[i][j]);
                }
            }

            if (uid == Global.userData.uid)
            {
                PaymentData.SetIslandRate(planetConfig);
                HandbookMgr.Instance.SetLoginData(planetConfig);
            }
        }

        protectStatus = (FriendProtectPropStatus)JsonUtils.GetInt(json, "pState", 0);
        isShowNotify = false;
    }

    public void SetShareReward(JsonData rewardJson)
    {
        if (rewardJson == null || rewardJson.Count == 0)
        {
            shareRewardKey = string.Empty;
            shareRewardNum = 0;
        }
        else
        {
            // Only the first key of the reward object is kept, because the loop breaks after one
            // entry.
            foreach (string key in rewardJson.Keys)
            {
                shareRewardKey = key;
                shareRewardNum = JsonUtils.GetInt(rewardJson, key, 0);
                break;
            }
        }
    }

    //解析5个建筑数据并计算岛屿id
    public void ParseBuildings(JsonData json)
    {
        JsonData[] planet = JsonUtils.ToArray(JsonUtils.GetJson(json, "building"));

        // A missing or empty list keeps the previous arrays. Otherwise both arrays are recreated,
        // so slots beyond the JSON entries stay at level 0 with hp 0, which GetBuildingStatus
        // reports as destroyed. The list is expected to hold at most five entries.
        if (planet != null && planet.Length > 0)
        {
            buildings   = new int[buildingCount];
            buildingHps = new float[buildingCount];
            for (int i = 0; i < planet.Length; i++)
            {
                buildings[i]   = JsonUtils.GetInt(  planet[i], "lv", 0);
                buildingHps[i] = JsonUtils.GetFloat(planet[i], "hp", 1);
            }
        }
        
        // The id is mapped through HardCode.SelfIslandId and capped at the player's highest island
        // id.
        islandId = Mathf.Min(HardCode.SelfIslandId(JsonUtils.GetInt(json, "cur_planet", islandId)),Global.userData.maxIslandId);
        PlayerPrefs.SetInt(PrefsKeys.IslandId, Global.islandData.islandId);
        shield = JsonUtils.GetInt(json, "shield", shield);
    }

    public bool isCompleted
    {
        get
        {
            bool completed = true;

            for (int i = 0; i < buildingCount; i++)
            {
                //等级低于五级  算没有建完
                if (buildings[i] != BuildingMaxLevel)
                {
                    completed = false;
                    break;
                }

                //损坏的  算没有建完
                if (buildingHps[i] != 1)
                {
                    completed = false;
                    break;
                }
            }

            return completed;
        }
    }

    public void SetBuildingStatus(int index, int level, int status)
    {
        // Any status other than 0, 1 or 2 changes only the level and leaves hp as it was.
        buildings[index] = level;
        if (status == 1) // 破坏
        {
            buildingHps[index] = 0.5f;
        }
        if (status == 2) // 摧毁
        {
            buildingHps[index] = 0f;
        }
        if (status == 0) // 正常
        {
            buildingHps[index] = 1;
        }
    }

    /// <summary>
    /// 岛屿是否被摧毁
    /// </summary>
    public bool IsEmpty
    {
        get
        {
            bool empty = true;

            for (int i = 0; i < buildingCount; i++)
            {
                // A building counts as standing when its level is above 0 and its hp is not 0; one
                // such building makes the island non-empty.
                if (buildings[i] != 0 && GetBuildingStatus(i) != (int)BuildingStatus.Destroy)
                {
                    empty = false;
                    break;
                }
            }

            return empty;
        }
    }

    public int GetBuildingStatus(int index)
    {
        if (buildingHps[index] == 0)
            return (int)BuildingStatus.Destroy;

        if (buildingHps[index] == 1f)
            return (int)BuildingStatus.Undamaged;

        if (buildingHps[index] > 0 && buildingHps[index] < 1f)
            return (int)BuildingStatus.Damage;

        // Hp values outside the range 0 to 1 are treated as Undamaged.
        return (int)BuildingStatus.Undamaged;
    }

    public long GetTotalPrice(int[] buildings = null, float[] buildingHps = null)
    {
        if (buildings == null)
            buildings = this.buildings;

        if (buildingHps == null)
            buildingHps = this.buildingHps;

        long price = 0;
        for (int i = 0; i < buildingCount; i++)
        {
            // prices的第一纬值代表某个建筑，第二纬值代表等级
            // 比如 price[0][1] 代表金币矿等级1的升级费用
            // buildings[0] = 3 代表等级3
            for (int j = 0; j < buildings[i]; j++)
            {
                // Each level below the current one costs its full price, while the top level is
                // scaled by current hp and rounded up. Example: level 3 with prices 100, 200 and
                // 300 and hp 0.5 gives 100 + 200 + 150 = 450. A level 0 building adds nothing.
                // Null arguments fall back to this island's own arrays.
                long levelPrice = (long)Mathf.CeilToInt(prices[i, j] * ((j != (buildings[i] - 1)) ? 1f : buildingHps[i]));

                price += levelPrice;
            }
        }
        return price;
    }
}
