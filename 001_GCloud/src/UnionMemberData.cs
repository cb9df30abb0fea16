/*
 * Holds one union member's profile as parsed from a server JSON object. SetData fills every
 * property except IsNeedApprove from fixed JSON keys. It turns the numeric position into a
 * PositionBase through PositionProxy and the join-time string into a DateTime through the union
 * manager's utilities. The position accessors and ToDataString read Position directly, so SetData
 * or SetMemberType must run before them.
 */
using System;
using LitJson;

public class UnionMemberData
{
	private int _uid;
	private int _star;
	private string _name;
	private int _head;
	private string _headUrl;
	private bool _isVip;
	private string _sex;
	private PositionBase _position;
	private DateTime _joinTime;
	private int _contributeDay;
	private int _contributeWeeky;
	private int _rank;
	private UnionApplyType _applyType;
	private bool _isNeedApprove;

	#region private methods

	/// <summary>
	/// SetData and SetMemberType both build Position through the shared PositionProxy instance.
	/// </summary>
	private PositionBase SetPosition(UnionMemberType type)
	{
		return PositionProxy.Instance.SetPosition(type);
	}

	#endregion

	#region public methods
	public UnionMemberData()
	{
		;
	}

	public int Uid { get; private set; }
	public int Star { get; private set; }
	public string Name { get; private set; }
	public int Head { get; private set; }
	public string HeadUrl { get; private set; }
	public bool IsVip { get; private set; }
	public string Sex { get; private set; }
	public PositionBase Position { get; private set; }
	public DateTime JoinTime { get; private set; }
	public int ContributeDay { get; private set; }
	public int ContributeWeeky { get; private set; }
	public int Rank { get; private set; }
	public UnionApplyType ApplyType { get; private set; }
	/// <summary>
	/// SetData never touches this property, so it keeps whatever value a caller last assigned.
	/// </summary>
	public bool IsNeedApprove { get; set; }

	public void SetData(JsonData json)
	{
		Uid = JsonUtils.GetInt(json, "uid");
		Name = JsonUtils.GetString(json, "name");
		// The raw integer is cast to UnionMemberType with no range check, so an unknown number
		// reaches PositionProxy unchanged.
		Position = SetPosition((UnionMemberType)JsonUtils.GetInt(json, "position"));
		Star = JsonUtils.GetInt(json, "star");
		// Only exactly 1 means VIP; 0 or 2, for example, both give false.
		IsVip = JsonUtils.GetInt(json, "vip") == 1;
		HeadUrl = JsonUtils.GetString(json, "fbpic");
		Head = JsonUtils.GetInt(json, "cur_pic");
		ContributeDay = JsonUtils.GetInt(json, "today");
		ContributeWeeky = JsonUtils.GetInt(json, "week");
		JoinTime = UnionManager.Instance.Utils.StampToDateTime(JsonUtils.GetString(json, "joinTime"));
		Rank = JsonUtils.GetInt(json, "rank");
		Sex = JsonUtils.GetString(json, "sex");
		ApplyType = (UnionApplyType)JsonUtils.GetInt(json, "type");
	}

	public void SetApplyType(UnionApplyType type)
	{
		ApplyType = type;
	}

	public bool IsApplyType(UnionApplyType type)
	{
		return type == ApplyType;
	}

	public void SetMemberType(UnionMemberType type)
	{
		Position = SetPosition(type);
	}

	/// <summary>
	/// Until SetData or SetMemberType has run, Position is null and this throws a
	/// NullReferenceException.
	/// </summary>
	public UnionMemberType GetMemberType()
	{
		return Position.Type;
	}

	public string PositionName()
	{
		return Position.Name;
	}

	public int SpriteIndex()
	{
		return Position.Sprite;
	}

	public void SetContributeDay(int day)
	{
		ContributeDay = day;
	}

	public string ToDataString()
	{
		var sb = new System.Text.StringBuilder();
		sb.Append("Uid:" + Uid).Append(" ");
		sb.Append("Name:" + Name).Append(" ");
		sb.Append("ContributeDay:" + ContributeDay).Append(" ");
		sb.Append("ContributeWeeky:" + ContributeWeeky).Append(" ");
		sb.Append("Star:" + Star).Append(" ");
		sb.Append("MemberType:" + Position.Type).Append(" ");
		sb.Append("vip:" + IsVip).Append(" ");
		sb.Append("HeadUrl:" + HeadUrl).Append(" ");
		sb.Append("JoinTime:" + JoinTime).Append(" ");
		sb.Append("Rank:" + Rank).Append(" ");
		return sb.ToString();
	}
	#endregion
}
