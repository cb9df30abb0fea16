/*
 * Turns a server JSON reply into arrays of player entries, held in a BadGuysDataSummary keyed by
 * list index. AnalyseData reads three wanted sections at the top level, then steps into the list
 * object and builds one array for each index below BadGuysListType.Max. The Week array gets the
 * wanted entries ahead of its normal entries, and every other index gets only normal entries. Each
 * entry is a BadGuysData filled by one private Parse method, which sets its DataType and copies
 * the shared fields through ParseBase.
 */
using System.Collections.Generic;
using LitJson;
using System.Linq;

public class BadGuysDataSummary
{
    /// <summary>
    /// Only the Week and Total slots exist, and both stay null until SetDataFromIndex stores them.
    /// </summary>
    private BadGuysData[] WeekList, TotalList;

    /// <summary>
    /// Indices other than Week and Total are ignored, so an array passed for them is dropped.
    /// </summary>
    public void SetDataFromIndex(int index, BadGuysData[] data)
    {
        if (index == (int)BadGuysListType.Week)
        {
            WeekList = data;
            return;
        }

        if (index == (int)BadGuysListType.Total)
            TotalList = data;
    }

    /// <summary>
    /// An index that is neither Week nor Total falls back to WeekList, which is null if nothing was
    /// stored for Week.
    /// </summary>
    public BadGuysData[] GetListFromIndex(int index)
    {
        if (index == (int)BadGuysListType.Week)
            return WeekList;

        if (index == (int)BadGuysListType.Total)
            return TotalList;

        return WeekList;
    }
}

public class BadGuysData
{
	public string uid;
	public string nick;
	public int head;
	public string headUrl;
	public int level;
	public int rank;
	public int attack;
	public int steal;
	public int status;
	public bool isVIP;
	public int star;
	public string sex;
	public int count;
	public int index;
	public long overTime;
	public JsonData json;

    //for wanted
    private DataType dType = DataType.Normal;

	/// <summary>
	/// Each Is property compares dType with one DataType value, so at most one is true. A dType of
	/// Max, which SetDtype accepts, makes all five false.
	/// </summary>
	public bool IsWantedMe
	{
		get { return dType == DataType.WantedMe; }
	}

	public bool IsOnWanted
	{
		get { return dType == DataType.OnWanted; }
	}

	public bool IsWantedFinish
        {
		get { return dType == DataType.WantedFinish; }
	}

	public bool IsIWanted
	{
		get { return dType == DataType.IWanted; }
	}

	public bool IsNormal
	{
		get { return dType == DataType.Normal; }
	}

    public int unionFlag;

    public string unionName;

	/// <summary>
	/// Filled only for IWanted and WantedFinish entries, from the same JSON and the overTime that
	/// ParseBase computed.
	/// </summary>
	public UIBadmanResultData resultData = new UIBadmanResultData();

	/// <summary>
	/// The three wanted sections are read before json is reassigned to its list child, so their
	/// keys are looked up at the top level, not inside list. Every index except Week reads the
	/// total array. For example, 2 tjData items, 1 tjResult item, a beitongji object and 5 week
	/// items give a Week array of 9 entries in that order, while Total holds only its own items.
	/// </summary>
	public static BadGuysDataSummary AnalyseData(JsonData json)
	{
		BadGuysDataSummary dataSummary = new BadGuysDataSummary();
		JsonData wantJson = JsonUtils.GetJson(json, "beitongji");
		JsonData[] myWantArray = JsonUtils.GetArray(json, "tjData");
		JsonData[] wantedFinishArray = JsonUtils.GetArray(json, "tjResult");
		json = JsonUtils.GetJson(json, "list");

		for (int type = 0; type < (int)BadGuysListType.Max; type++)
		{
			string ArrayKey = type == (int)BadGuysListType.Week ? "week" : "total";
			JsonData[] array = JsonUtils.GetArray(json, ArrayKey);
			List<BadGuysData> list = new List<BadGuysData>();

			if (type == (int)BadGuysListType.Week)
			{
				if (myWantArray != null)
				{
					for (int i = 0; i < myWantArray.Length; i++)
					{
						BadGuysData data = new BadGuysData();
						data.ParseIWanted(myWantArray[i]);
						list.Add(data);
					}
				}

				if (wantedFinishArray != null)
				{
					for (int i = 0; i < wantedFinishArray.Length; i++)
					{
						BadGuysData data = new BadGuysData();
						data.ParseWantedFinish(wantedFinishArray[i]);
						list.Add(data);
					}
				}
			
                if (wantJson != null)
				{
					BadGuysData data = new BadGuysData();
					data.ParseBeWanted(wantJson);
					list.Add(data);
				}
			}

			for (int i = 0; i < array.Length; i++)
			{
				BadGuysData data = new BadGuysData();
				data.ParseNormal(array[i]);
				list.Add(data);
			}

			dataSummary.SetDataFromIndex(type, list.ToArray());
		}

        return dataSummary;
	}


	public enum DataType
	{
		Normal = 0,
		WantedMe = 1,
		OnWanted = 2,
		WantedFinish = 3,
		IWanted = 4,
		Max = 5
	}

	public void SetDtype(DataType type)
	{
		dType = type;
	}

    private void ParseBeWanted(JsonData json)
    {
        SetDtype(DataType.WantedMe);
        ParseBase(json);
    }

    /// <summary>
    /// ParseBase must run before StoreData because it sets overTime. Reversing the two would pass
    /// the earlier overTime, which is 0 on a new instance.
    /// </summary>
    private void ParseIWanted(JsonData json)
    {
        SetDtype(DataType.IWanted);
        ParseBase(json);
        resultData.StoreData(json,overTime);
        this.json = json;
    }

    private void ParseWantedFinish(JsonData json)
    {
        SetDtype(DataType.WantedFinish);
        ParseBase(json);
        resultData.StoreData(json,overTime);
        this.json = json;

    }

    /// <summary>
    /// A status other than 1 or 2 leaves dType unchanged, and that is Normal for a freshly built
    /// entry.
    /// </summary>
    private void ParseNormal(JsonData json)
    {
        ParseBase(json);

        if (status == 1)
            SetDtype(DataType.Normal);

        if (status == 2)
            SetDtype(DataType.OnWanted);
    }

    private void ParseBase(JsonData json)
    {
        uid = JsonUtils.GetString(json, "uid", string.Empty);
        nick = JsonUtils.GetString(json, "name", string.Empty);
        head = JsonUtils.GetInt(json, "cur_pic", 0);
        headUrl = JsonUtils.GetString(json, "fbpic", string.Empty);
        // The level and star fields both read the star key, so they always hold the same number.
        level = JsonUtils.GetInt(json, "star", 0);
        rank = JsonUtils.GetInt(json, "rank", 0);
        attack = JsonUtils.GetInt(json, "attack", 0);
        steal = JsonUtils.GetInt(json, "steal", 0);
        status = (JsonUtils.GetInt(json, "status", 0));
        isVIP = JsonUtils.GetInt(json, "vip", 0) == 1;
        star = (JsonUtils.GetInt(json, "star", 0));
        sex = (JsonUtils.GetString(json, "sex", string.Empty));
        count = (JsonUtils.GetInt(json, "count", 0));
        ExpireSet(JsonUtils.GetInt(json, "expire", 0));
        index = (JsonUtils.GetInt(json, "index", 0));
        unionFlag = JsonUtils.GetInt(json,"icon",0);
        unionName = JsonUtils.GetString(json,"familyName",string.Empty);
    }

    /// <summary>
    /// Turns a relative expire value into an absolute time on the NewDays.LocalTimeStamp scale, and
    /// expire 0 yields 0. For example, LocalTimeStamp 1000 and expire 60 give overTime 1060.
    /// </summary>
    private void ExpireSet(int expire)
    {
        overTime = expire != 0 ? NewDays.LocalTimeStamp + expire : 0;
    }

    public class WantedDetail
	{
		private int destroy;
		private int damage;
		private int defense;
	}
}
