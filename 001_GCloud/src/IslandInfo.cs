/// <summary>
/// FriendInfo is a plain record of one friend: id, picture fields, name, island number and star
/// count. IslandInfo groups an island's ships, current level and friend list.
/// </summary>
public class FriendInfo
{
	private int uid;

	private int cur_pic;

	private string name;

	private string fb_pic;

	private int islandNo;

	private int star;

	public int Uid
	{
		get
		{
			return uid;
		}
		set
		{
			uid = value;
		}
	}

	public int Cur_pic
	{
		get
		{
			return cur_pic;
		}
		set
		{
			cur_pic = value;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public string Fb_pic
	{
		get
		{
			return fb_pic;
		}
		set
		{
			fb_pic = value;
		}
	}

	public int IslandNo
	{
		get
		{
			return islandNo;
		}
		set
		{
			islandNo = value;
		}
	}

	public int Star
	{
		get
		{
			return star;
		}
		set
		{
			star = value;
		}
	}
}
public class IslandInfo
{
	private ShipInfo[] ships;

	/// <summary>
	/// Stays -1 until a level is assigned.
	/// </summary>
	private int currentlLevel = -1;

	private FriendInfo[] friends;

	public ShipInfo[] Ships
	{
		get
		{
			return ships;
		}
		set
		{
			ships = value;
		}
	}

	public int CurrentlLevel
	{
		get
		{
			return currentlLevel;
		}
		set
		{
			currentlLevel = value;
		}
	}

	public FriendInfo[] Friends
	{
		get
		{
			return friends;
		}
		set
		{
			friends = value;
		}
	}

	/// <summary>
	/// Starts with exactly three new ShipInfo entries and an empty, non-null friend array. Callers
	/// can index ships 0 to 2 and loop over friends without null checks.
	/// </summary>
	public IslandInfo()
	{
		Ships = new ShipInfo[3];
		for (int i = 0; i < 3; i++)
		{
			ships[i] = new ShipInfo();
		}
		friends = new FriendInfo[0];
	}
}
