/*
 * Holds one union's summary, filled from server JSON by one of several init methods that read
 * different key names for the same fields, plus a list of member entries. Every JSON path ends in
 * ParesData, so the approval type is set on each load. Property setters are private, so other code
 * changes values only through the Set methods and the member-count helpers. The member list is
 * rebuilt by SetMemberData, searched by uid, and handed out directly by GetMemberData.
 */
using System.Collections.Generic;
using LitJson;

public class UnionInfoData
{
	private int unionId;
	/// <summary>
	/// Starts empty, is rebuilt by SetMemberData and is returned as the same list instance by
	/// GetMemberData.
	/// </summary>
	private List<UnionMemberData> _memberData = new List<UnionMemberData>();

	public int UnionId
	{
		get
		{
			return this.unionId;
		}
		private set
		{
			this.unionId = value;
		}
	}

	private string name;
	public string Name
	{
		get
		{
			return this.name;
		}
		private set
		{
			this.name = value;
		}
	}

	private int totalStars;
	public int TotalStars
	{
		get
		{
			return this.totalStars;
		}
		private set
		{
			this.totalStars = value;
		}
	}

	private int flag;
	public int Flag
	{
		get
		{
			return this.flag;
		}
		private set
		{
			this.flag = value;
		}
	}

	private UnionApproveType approveType;
	public UnionApproveType ApproveType
	{
		get
		{
			return this.approveType;
		}
		private set
		{
			this.approveType = value;
		}
	}

	private int needStar;
	public int NeedStar
	{
		get
		{
			return this.needStar;
		}
		private set
		{
			this.needStar = value;
		}
	}

	private int contribution;
	public int Contribution
	{
		get
		{
			return this.contribution;
		}
		private set
		{
			this.contribution = value;
		}
	}

	private int maxMemberNum;
	public int MaxMemberNum
	{
		get
		{
			return this.maxMemberNum;
		}
		private set
		{
			this.maxMemberNum = value;
		}
	}

	private int currentMemberNum;
	/// <summary>
	/// This counter is set from server keys or by the add and delete helpers, so it can differ from
	/// the member list's size until RemvoeMemberItemById resets it to that size.
	/// </summary>
	public int CurrentMeberNum
	{
		get
		{
			return this.currentMemberNum;
		}
		private set
		{
			this.currentMemberNum = value;
		}
	}

	private bool isApply;
	public bool IsApply
	{
		get
		{
			return this.isApply;
		}
		private set
		{
			this.isApply = value;
		}
	}

	private string notice;
	public string Notice
	{
		get
		{
			return this.notice;
		}
		private set
		{
			this.notice = value;
		}
	}

	private int rank;
	public int Rank
	{
		get
		{
			return this.rank;
		}
		private set
		{
			this.rank = value;
		}
	}

	private int kickingCount;
	public int kicking
	{
		get
		{
			return this.kickingCount;
		}
		private set
		{
			this.kickingCount = value;
		}
	}

	private int maxKicking;
	public int MaxKicking
	{
		get
		{
			return this.maxKicking;
		}
		private set
		{
			this.maxKicking = value;
		}
	}

	private int dnLevel;
	public int DnLevel
	{
		get
		{
			return this.dnLevel;
		}
		private set
		{
			this.dnLevel = value;
		}
	}

	/// <summary>
	/// Reads the list-style keys. Name comes from "familyName", the join requirement from "star"
	/// and the count from "nowNumber". A zero "number" stays zero here. Rank, Notice, Contribution
	/// and the kicking fields keep their earlier values.
	/// </summary>
	public void InitData(JsonData json)
	{
		this.UnionId = JsonUtils.GetInt(json, "familyId", 0);
		this.Name = JsonUtils.GetString(json, "familyName", string.Empty);
		this.NeedStar = JsonUtils.GetInt(json, "star", 0);
		this.Flag = JsonUtils.GetInt(json, "icon", 0);
		this.TotalStars = JsonUtils.GetInt(json, "totalStar", 0);
		this.CurrentMeberNum = JsonUtils.GetInt(json, "nowNumber", 0);
		this.MaxMemberNum = JsonUtils.GetInt(json, "number", 0);
		// Only an exact 1 counts as applied. A missing key reads as 0, so it gives false, and 2
		// also gives false.
		this.IsApply = (JsonUtils.GetInt(json, "apply", 0) == 1);
		this.ParesData(json);
	}

	/// <summary>
	/// Reads the detail keys. Name comes from "name", the join requirement from "joinStar", the
	/// count from "memNum" and the applied flag from "status".
	/// </summary>
	public void InitDataInfo(JsonData json)
	{
		this.UnionId = JsonUtils.GetInt(json, "familyId", 0);
		this.Name = JsonUtils.GetString(json, "name", string.Empty);
		this.NeedStar = JsonUtils.GetInt(json, "joinStar", 0);
		this.Flag = JsonUtils.GetInt(json, "icon", 0);
		this.TotalStars = JsonUtils.GetInt(json, "totalStar", 0);
		this.CurrentMeberNum = JsonUtils.GetInt(json, "memNum", 0);
		int @int = JsonUtils.GetInt(json, "number", 0);
		// A zero or missing "number" falls back to UnionDefine.UnionMaxMemberNum. For example, 0
		// becomes that constant, while 30 stays 30.
		this.MaxMemberNum = ((@int != 0) ? @int : UnionDefine.UnionMaxMemberNum);
		this.IsApply = (JsonUtils.GetInt(json, "status", 0) == 1);
		this.Rank = JsonUtils.GetInt(json, "rank", 0);
		this.kicking = JsonUtils.GetInt(json, "kicking", 0);
		this.MaxKicking = JsonUtils.GetInt(json, "MaxKicking", 0);
		this.Notice = JsonUtils.GetString(json, "notice", string.Empty);
		this.DnLevel = JsonUtils.GetInt(json, "dnLevel", 0);
		this.ParesData(json);
	}

	/// <summary>
	/// Sets only the id and the fields read by ParesCTBData. Notice, IsApply, the kicking fields
	/// and DnLevel keep their previous values.
	/// </summary>
	public void InitDataICtb(JsonData json)
	{
		this.UnionId = JsonUtils.GetInt(json, "familyId", 0);
		this.ParesCTBData(json);
		this.ParesData(json);
	}

	/// <summary>
	/// Here "star" fills TotalStars, whereas InitData puts "star" into NeedStar. Contribution is
	/// set only here and by SetCTb.
	/// </summary>
	private void ParesCTBData(JsonData json)
	{
		this.Name = JsonUtils.GetString(json, "name", string.Empty);
		this.NeedStar = JsonUtils.GetInt(json, "joinStar", 0);
		this.Flag = JsonUtils.GetInt(json, "icon", 0);
		this.CurrentMeberNum = JsonUtils.GetInt(json, "memNum", 0);
		int @int = JsonUtils.GetInt(json, "number", 0);
		this.MaxMemberNum = ((@int != 0) ? @int : UnionDefine.UnionMaxMemberNum);
		this.Rank = JsonUtils.GetInt(json, "rank", 0);
		this.TotalStars = JsonUtils.GetInt(json, "star", 0);
		this.Contribution = JsonUtils.GetInt(json, "ctb", 0);
	}

	/// <summary>
	/// Works like InitDataICtb but leaves UnionId unchanged.
	/// </summary>
	public void SetUnionInfo(JsonData json)
	{
		this.ParesCTBData(json);
		this.ParesData(json);
	}

	/// <summary>
	/// A zero or missing "joinOp" becomes 2. Any other integer is cast without a range check, so
	/// joinOp 1 gives (UnionApproveType)1 and 0 gives (UnionApproveType)2.
	/// </summary>
	private void ParesData(JsonData json)
	{
		int @int = JsonUtils.GetInt(json, "joinOp", 0);
		this.ApproveType = (UnionApproveType)((@int != 0) ? @int : 2);
	}

	/// <summary>
	/// These helpers change only the counter, not the member list.
	/// </summary>
	public void AddCurrentMeberNum()
	{
		this.CurrentMeberNum++;
	}

	public void DelCurrentMeberNum()
	{
		this.CurrentMeberNum--;
	}

	/// <summary>
	/// An empty "data" array returns early and leaves the previous members in place. Otherwise the
	/// list ends up holding one new entry per array element, in array order.
	/// </summary>
	public void SetMemberData(JsonData json)
	{
		JsonData[] array = JsonUtils.GetArray(json, "data");
		if (array.Length <= 0)
		{
			return;
		}
		if (this._memberData.Count > 0)
		{
			this._memberData.Clear();
			for (int i = 0; i < array.Length; i++)
			{
				UnionMemberData unionMemberData = new UnionMemberData();
				unionMemberData.SetData(array[i]);
				this._memberData.Add(unionMemberData);
			}
		}
		else
		{
			for (int j = 0; j < array.Length; j++)
			{
				UnionMemberData unionMemberData2 = new UnionMemberData();
				unionMemberData2.SetData(array[j]);
				this._memberData.Add(unionMemberData2);
			}
		}
	}

	/// <summary>
	/// Scans the whole list and keeps the last entry whose Uid matches. The count is reset to the
	/// list size even when no entry matched.
	/// </summary>
	public void RemvoeMemberItemById(int uid)
	{
		UnionMemberData unionMemberData = null;
		for (int i = 0; i < this._memberData.Count; i++)
		{
			if (this._memberData[i].Uid == uid)
			{
				unionMemberData = this._memberData[i];
			}
		}
		if (unionMemberData != null)
		{
			this._memberData.Remove(unionMemberData);
		}
		this.CurrentMeberNum = this._memberData.Count;
	}

	/// <summary>
	/// Returns the first entry with a matching Uid, or null if none matches.
	/// </summary>
	public UnionMemberData GetMemberItemByUId(int uid)
	{
		for (int i = 0; i < this._memberData.Count; i++)
		{
			if (this._memberData[i].Uid == uid)
			{
				return this._memberData[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Callers get the live list, so any change they make alters this object's members without
	/// updating CurrentMeberNum.
	/// </summary>
	public List<UnionMemberData> GetMemberData()
	{
		return this._memberData;
	}

	/// <summary>
	/// These setters write values directly, without reading JSON.
	/// </summary>
	public void SetName(string name)
	{
		this.Name = name;
	}

	public void SetNotice(string notice)
	{
		this.Notice = notice;
	}

	public void SetFlag(int flag)
	{
		this.Flag = flag;
	}

	public void SetKicking(int count)
	{
		this.kicking = count;
	}

	public void SetRank(int rank)
	{
		this.Rank = rank;
	}

	public void SetApprove(UnionApproveType approveType)
	{
		this.ApproveType = approveType;
	}

	public void SetNeedStar(int needStar)
	{
		this.NeedStar = needStar;
	}

	public void SetUnionId(int id)
	{
		this.UnionId = id;
	}

	public void SetStar(int _star)
	{
		this.TotalStars = _star;
	}

	public void SetCTb(int _ctb)
	{
		this.Contribution = _ctb;
	}

	public void SetIsApply(bool isOk)
	{
		this.IsApply = isOk;
	}
}
