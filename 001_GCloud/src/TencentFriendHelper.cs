/// <summary>
/// Holds per-feature switches for friend sharing and sends invites, hearts, recalls, quiet messages
/// and photo shares through the SDK object reached via LoginPlatformManager.Instance.Msdk.
/// FriendsDefine keeps two int maps used as flags: quiet-message switches loaded from JSON, and
/// on/off defaults for share types. TencentFriendHelper runs each request in the same order: the
/// base call, then the guest check, then the SDK call with OnShareCallBack as its completion. That
/// callback sends a report on success and then answers the stored caller callback. Share pictures
/// are picked from per-type id lists and loaded by a name of the form "{prefix}_{id}".
/// </summary>
public class FriendsDefine
{
	/// <summary>
	/// Quiet-message switches keyed by feature name; a value of 1 means open, and any other value
	/// means closed.
	/// </summary>
	private readonly System.Collections.Generic.Dictionary<string, int> _quietShareControllerList;

	/// <summary>
	/// Share on/off defaults stored as 0 or 1 rather than bool, filled once by the constructor.
	/// </summary>
	private readonly System.Collections.Generic.Dictionary<TencentShareType, int> _shareDefault;

	public FriendsDefine()
	{
		_quietShareControllerList = new System.Collections.Generic.Dictionary<string, int>();
		_shareDefault = new System.Collections.Generic.Dictionary<TencentShareType, int>();
		SetData();
	}

	private void SetData()
	{
		SetShareDefault();
	}

	/// <summary>
	/// Clearing first lets this run again with fresh JSON without Add throwing on duplicate keys.
	/// It writes 13 keys, and the "Steal" entry is read from the JSON field "StealGetCK".
	/// </summary>
	public void SetQuietShareControllerData(LitJson.JsonData json)
	{
		_quietShareControllerList.Clear();
		_quietShareControllerList.Add("AttackDestroy", JsonUtils.GetInt(json, "AttackDestroy"));
		_quietShareControllerList.Add("AttackShield", JsonUtils.GetInt(json, "AttackShield"));
		_quietShareControllerList.Add("AttackDamage", JsonUtils.GetInt(json, "AttackDamage"));
		_quietShareControllerList.Add("WantedSend", JsonUtils.GetInt(json, "WantedSend"));
		_quietShareControllerList.Add("WantedJoin", JsonUtils.GetInt(json, "WantedJoin"));
		_quietShareControllerList.Add("Steal", JsonUtils.GetInt(json, "StealGetCK"));
		_quietShareControllerList.Add("BossDefeat", JsonUtils.GetInt(json, "BossDefeat"));
		_quietShareControllerList.Add("BossInvite", JsonUtils.GetInt(json, "BossInvite"));
		_quietShareControllerList.Add("PuzzleGive", JsonUtils.GetInt(json, "PuzzleGive"));
		_quietShareControllerList.Add("Mercy", JsonUtils.GetInt(json, "Mercy"));
		_quietShareControllerList.Add("MercyAttack", JsonUtils.GetInt(json, "MercyAttack"));
		_quietShareControllerList.Add("Police", JsonUtils.GetInt(json, "Police"));
		_quietShareControllerList.Add("Protect", JsonUtils.GetInt(json, "Protect"));
	}

	/// <summary>
	/// Returns true only when the stored value is exactly 1. Unknown types return false, and so
	/// does every type before SetQuietShareControllerData has run.
	/// </summary>
	public bool IsOpenQuietShareMessage(string type)
	{
		if (_quietShareControllerList.ContainsKey(type))
		{
			return (_quietShareControllerList[type] == 1) ? true : false;
		}
		return false;
	}

	/// <summary>
	/// Uses Add, so it must run only once per instance, which the constructor does; a second call
	/// would throw on the first duplicate key.
	/// </summary>
	private void SetShareDefault()
	{
		_shareDefault.Add(TencentShareType.Damaged, 0);
		_shareDefault.Add(TencentShareType.Destroyed, 1);
		_shareDefault.Add(TencentShareType.Defensed, 0);
		_shareDefault.Add(TencentShareType.StealCK, 1);
		_shareDefault.Add(TencentShareType.StealNoCk, 0);
		_shareDefault.Add(TencentShareType.FindIsland, 1);
		_shareDefault.Add(TencentShareType.KillBoss, 1);
		_shareDefault.Add(TencentShareType.BeyondFriend, 0);
		_shareDefault.Add(TencentShareType.PuzzleFinish, 1);
		_shareDefault.Add(TencentShareType.UnionReward, 0);
	}

	/// <summary>
	/// Types with no entry default to on. For example, Damaged gives false (0), KillBoss gives true
	/// (1), and WantedOrder has no entry, so it gives true.
	/// </summary>
	public bool GetShareDefault(TencentShareType type)
	{
		if (!_shareDefault.ContainsKey(type))
		{
			return true;
		}
		return _shareDefault[type] == 1;
	}

	/// <summary>
	/// The indexer adds the type if it is missing or overwrites it if present, so this overload is
	/// safe to call repeatedly.
	/// </summary>
	public void SetShareDefault(TencentShareType type, bool isOn)
	{
		_shareDefault[type] = ((!isOn) ? 0 : 1);
	}
}
public class TencentFriendHelper : FriendBase
{
	/// <summary>
	/// Candidate picture ids per share type. Every type except FindIsland shares the same
	/// one-element array {"1"}.
	/// </summary>
	private readonly System.Collections.Generic.Dictionary<TencentShareType, string[]> _sharePhotoDic = new System.Collections.Generic.Dictionary<TencentShareType, string[]>();

	/// <summary>
	/// Title and description from the last GetLanguageDesc call, overwritten by each request before
	/// it is passed to the SDK.
	/// </summary>
	private System.Collections.Generic.KeyValuePair<string, string> _languageDesc;

	public TencentFriendHelper()
	{
		SetSharePhotoDic();
	}

	/// <summary>
	/// The size of the "Tencent.{feedType}.desc" array decides how many variants exist. The integer
	/// Random.Range excludes its upper bound, so with 3 entries index is 0 to 2, and the keys read
	/// are "Tencent.{feedType}.tittle{index}" and "Tencent.{feedType}.desc{index}".
	/// </summary>
	private System.Collections.Generic.KeyValuePair<string, string> GetLanguageDesc(string feedType)
	{
		string[] descs = Language.GetArray(string.Format("Tencent.{0}.desc", feedType));
		int index = UnityEngine.Random.Range(0, descs.Length);
		string title = Language.GetText(string.Format("Tencent.{0}.tittle{1}", feedType, index));
		string desc = Language.GetText(string.Format("Tencent.{0}.desc{1}", feedType, index));
		return new System.Collections.Generic.KeyValuePair<string, string>(title, desc);
	}

	private void SetSharePhotoDic()
	{
		string[] value = new string[1]
		{
			"1"
		};
		_sharePhotoDic.Add(TencentShareType.Destroyed, value);
		_sharePhotoDic.Add(TencentShareType.Defensed, value);
		_sharePhotoDic.Add(TencentShareType.Damaged, value);
		string[] value2 = new string[5]
		{
			"1",
			"2",
			"3",
			"4",
			"5"
		};
		_sharePhotoDic.Add(TencentShareType.FindIsland, value2);
		_sharePhotoDic.Add(TencentShareType.WantedOrder, value);
		_sharePhotoDic.Add(TencentShareType.WantedIn, value);
		_sharePhotoDic.Add(TencentShareType.StealCK, value);
		_sharePhotoDic.Add(TencentShareType.StealNoCk, value);
		_sharePhotoDic.Add(TencentShareType.KillBoss, value);
		_sharePhotoDic.Add(TencentShareType.HelpKillBoss, value);
		_sharePhotoDic.Add(TencentShareType.PuzzleFinish, value);
		_sharePhotoDic.Add(TencentShareType.PuzzleOnline, value);
		_sharePhotoDic.Add(TencentShareType.Lottery, value);
		_sharePhotoDic.Add(TencentShareType.BeyondFriend, value);
		_sharePhotoDic.Add(TencentShareType.UnionReward, value);
		_sharePhotoDic.Add(TencentShareType.Common, value);
		_sharePhotoDic.Add(TencentShareType.WheelShare, value);
	}

	/// <summary>
	/// The type must be registered in SetSharePhotoDic; for types such as CaptureIsland, HandBook
	/// or MapAerialView the dictionary indexer throws KeyNotFoundException.
	/// </summary>
	public string[] GetSharePhotoDic(TencentShareType type)
	{
		return _sharePhotoDic[type];
	}

	/// <summary>
	/// For guest logins this reports success through OnShareCallBack(true) before returning false,
	/// so callers get a success answer and a report request even though nothing is sent.
	/// </summary>
	private bool IsTencentPlatform()
	{
		if (Global.loginType == LoginType.Guest)
		{
			OnShareCallBack(true);
			return false;
		}
		return true;
	}

	public override bool IsShowInviteAll()
	{
		return false;
	}

	public override bool IsInviteFinish()
	{
		// With limit 3 and max 5 this is false; after two AddOneInviteNum calls the count is 5 and
		// it turns true.
		return _inviteNum >= _inviteMaxNum;
	}

	public override bool IsCanHidePanel()
	{
		return _inviteNum <= _inviteMaxNum;
	}

	public override void AddOneInviteNum()
	{
		// The count is raised before the event fires, so "InviteFriendsUpdate" listeners read the
		// new value.
		_inviteNum++;
		EventCenter.Invoke("InviteFriendsUpdate");
	}

	public override void ParseInviteData(LitJson.JsonData inviteNumData)
	{
		// The JSON "limit" field is the current invite count, and "max" is the cap.
		SetInviteNum(JsonUtils.GetInt(inviteNumData, "limit"));
		SetInviteMaxNum(JsonUtils.GetInt(inviteNumData, "max"));
	}

	public override void InviteFriend(ShareCallback onShareResult = null, System.Collections.Generic.IEnumerable<string> to = null)
	{
		base.InviteFriend(onShareResult, to);
		if (IsTencentPlatform())
		{
			_languageDesc = GetLanguageDesc("Invite");
			LoginPlatformManager.Instance.Msdk.InviteFriend(_languageDesc.Key, _languageDesc.Value, OnShareCallBack);
		}
	}

	public override void ShareFriend(TencentShareType type, ShareCallback onShareResult = null)
	{
		base.ShareFriend(type, onShareResult);
		if (IsTencentPlatform())
		{
			string picNameByShareType = GetPicNameByShareType(type);
			LoginPlatformManager.Instance.Msdk.SharePhoto(type, picNameByShareType, OnShareCallBack);
		}
	}

	public override void SharePhotoSession(TencentShareType type, ShareCallback onShareResult = null, string platformId = null)
	{
		base.SharePhotoSession(type, onShareResult, platformId);
		if (IsTencentPlatform())
		{
			string picNameByShareType = GetPicNameByShareType(type);
			LoginPlatformManager.Instance.Msdk.SharePhotoSession(type, picNameByShareType, OnShareCallBack);
		}
	}

	public override void SendHeartToFriend(string openid, ShareCallback onShareResult = null)
	{
		base.SendHeartToFriend(openid, onShareResult);
		if (IsTencentPlatform())
		{
			_languageDesc = GetLanguageDesc("sendHeart");
			// The last argument is the feed tag; heart sends use "SpinSent", while RecallFriend
			// uses the same SDK method with "recall".
			LoginPlatformManager.Instance.Msdk.SendHeartToFriend(openid, _languageDesc.Key, _languageDesc.Value, "SpinSent", OnShareCallBack);
		}
	}

	public override void SendHeartToFriendList(System.Collections.Generic.List<string> openidList, ShareCallback onShareResult = null)
	{
		base.SendHeartToFriendList(openidList, onShareResult);
		if (IsTencentPlatform())
		{
			_languageDesc = GetLanguageDesc("sendHeart");
			LoginPlatformManager.Instance.Msdk.SendHeartToFriend(openidList, _languageDesc.Key, _languageDesc.Value, "SpinSent", OnShareCallBack);
		}
	}

	public override void RecallFriend(System.Collections.Generic.List<string> openidList, ShareCallback onShareResult = null)
	{
		base.RecallFriend(openidList, onShareResult);
		if (IsTencentPlatform())
		{
			_languageDesc = GetLanguageDesc("recall");
			LoginPlatformManager.Instance.Msdk.SendHeartToFriend(openidList, _languageDesc.Key, _languageDesc.Value, "recall", OnShareCallBack);
		}
	}

	public override void SendQuietMessage(string type, System.Collections.Generic.List<string> openidList, string feedType, ShareCallback onShareResult = null)
	{
		base.SendQuietMessage(type, openidList, feedType, onShareResult);
		// The filtering runs before the platform check, so it happens for guests too. When quiet
		// messages are closed for this type, no SDK call is made and OnShareCallBack is not
		// invoked.
		openidList = TencentQuietMessage.Instance.CanSendQuietMessageList(type, openidList);
		if (IsTencentPlatform() && FriendsController.GetInstance().IsOpenQuietShareMessage(type))
		{
			_languageDesc = GetLanguageDesc(type);
			LoginPlatformManager.Instance.Msdk.SendHeartToFriend(openidList, _languageDesc.Key, _languageDesc.Value, feedType, OnShareCallBack);
		}
	}

	public override void SendQuietMessage(string type, string openid, string feedType, ShareCallback onShareResult = null)
	{
		base.SendQuietMessage(type, openid, feedType, onShareResult);
		// The conditions short-circuit left to right, so a guest gets the success callback, while
		// a failed per-friend check or a closed switch ends the request with no callback.
		if (IsTencentPlatform() && TencentQuietMessage.Instance.CanSendQuietMessage(type, openid) && FriendsController.GetInstance().IsOpenQuietShareMessage(type))
		{
			_languageDesc = GetLanguageDesc(type);
			LoginPlatformManager.Instance.Msdk.SendHeartToFriend(openid, _languageDesc.Key, _languageDesc.Value, feedType, OnShareCallBack);
		}
	}

	public override void ShareOutPanel(TencentShareType mShareType, ShareCallback onShareResoult)
	{
		base.ShareOutPanel(mShareType, onShareResoult);
		// The temp path is fixed per type, so each call overwrites the previous picture file for
		// that type.
		string saveFilePath = FriendsController.GetInstance().GetSaveFilePath(false, mShareType);
		UnityEngine.TextAsset textAsset = FriendsController.GetInstance().GetSharePhoto(mShareType) as UnityEngine.TextAsset;
		// The file is written only when the loaded asset is a TextAsset; otherwise any earlier
		// file at that path is left as it was.
		if (textAsset != null)
		{
			System.IO.File.WriteAllBytes(saveFilePath, textAsset.bytes);
		}
		// This routes through the controller. OnShareCallBack runs once from the inner share and
		// again from this wrapper. The wrapper restores the caller's callback, so the outer report
		// is still sent and the caller is answered once.
		FriendsController.GetInstance().ShareFriend(mShareType, delegate(FriendShareResult result)
		{
			_onShareResoult = onShareResoult;
			OnShareOutPanelCallBack(result);
		});
	}

	private void OnShareOutPanelCallBack(FriendShareResult result)
	{
		OnShareCallBack(result.IsSucc);
	}

	/// <summary>
	/// The report request is made only on success, and always before the caller's callback runs.
	/// </summary>
	private void OnShareCallBack(bool IsSucc)
	{
		if (IsSucc)
		{
			RequestReport();
		}
		if (_onShareResoult != null)
		{
			FriendShareResult friendShareResult = new FriendShareResult();
			friendShareResult.IsSucc = IsSucc;
			var callback = _onShareResoult;
			// The callback is cleared before use, so each request answers its caller at most once.
			_onShareResoult = null;
			callback(friendShareResult);
		}
	}

	public override object GetShareBgPhoto(TencentShareType type)
	{
		string[] sharePhotoDic = GetSharePhotoDic(type);
		// With an empty array, type falls back to Common. The later sharePhotoDic[index] and
		// sharePhotoDic[0] would then index an empty array. Every registered array is non-empty.
		int index = 1;
		if (sharePhotoDic.Length != 0)
		{
			// With the one-element array, Range(0, 1) gives 0, so Destroyed loads "destroyed_1".
			index = UnityEngine.Random.Range(0, sharePhotoDic.Length);
		}
		else
		{
			type = TencentShareType.Common;
		}
		if (type == TencentShareType.FindIsland)
		{
			// FindIsland ignores the random pick and uses the island id directly; island 3 loads
			// "findIsland_3".
			index = Global.islandData.islandId;
		}
		string picId = ((type != TencentShareType.FindIsland) ? sharePhotoDic[index] : index.ToString());
		string picNameByShareType = GetPicNameByShareType(type);
		string picName = $"{picNameByShareType}_{picId}";
		object pic = ResourcePatchMgr.Instance.Load(picName);
		if (pic != null)
		{
			return pic;
		}
		// If the first name fails to load, the first id in the list is tried, so "findIsland_3"
		// falls back to "findIsland_1". The result may still be null.
		index = 0;
		picId = sharePhotoDic[index];
		picName = $"{picNameByShareType}_{picId}";
		return ResourcePatchMgr.Instance.Load(picName);
	}

	public override string GetSaveFilePath(bool isSave = false, TencentShareType mShareType = TencentShareType.None)
	{
		string dir = null;
		if (isSave)
		{
			dir = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, FriendsController.GetInstance().SaveSharePicFilesName);
			Utils.CheckDirectory(FriendsController.GetInstance().SaveSharePicFilesName);
			// Saved screenshots get a unique name from the current tick count, so earlier saves
			// are kept.
			return dir + "/ScreenShot_" + System.DateTime.Now.Ticks + ".jpg";
		}
		dir = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, FriendsController.GetInstance().TempSharePicFilesName);
		Utils.CheckDirectory(FriendsController.GetInstance().TempSharePicFilesName);
		// Temp files have one name per type, for example Destroyed gives
		// "{dir}/syhm_share_destroyed.jpg".
		return string.Format("{0}/syhm_share_{1}.jpg", dir, GetPicNameByShareType(mShareType));
	}

	/// <summary>
	/// This prefix is used both in picture resource names and in temp file names. WheelShare, None
	/// and every unlisted type share the "common" prefix.
	/// </summary>
	public string GetPicNameByShareType(TencentShareType type)
	{
		switch (type)
		{
		case TencentShareType.Destroyed:
			return "destroyed";
		case TencentShareType.Defensed:
			return "defensed";
		case TencentShareType.Damaged:
			return "damaged";
		case TencentShareType.FindIsland:
			return "findIsland";
		case TencentShareType.WantedOrder:
			return "wantedOrder";
		case TencentShareType.WantedIn:
			return "wantedIn";
		case TencentShareType.StealCK:
			return "stealCk";
		case TencentShareType.StealNoCk:
			return "stealNoCk";
		case TencentShareType.KillBoss:
			return "killBoss";
		case TencentShareType.HelpKillBoss:
			return "helpKillBoss";
		case TencentShareType.PuzzleFinish:
			return "puzzleFinish";
		case TencentShareType.PuzzleOnline:
			return "puzzleOnline";
		case TencentShareType.Lottery:
			return "lottery";
		case TencentShareType.BeyondFriend:
			return "beyondFriend";
		case TencentShareType.CaptureIsland:
			return "captureIsland";
		case TencentShareType.UnionReward:
			return "unionReward";
		case TencentShareType.HandBook:
			return "handBook";
		case TencentShareType.WheelShare:
			return "common";
		case TencentShareType.MapAerialView:
			return "mapAerialView";
		default:
			return "common";
		}
	}
}
