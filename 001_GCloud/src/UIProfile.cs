/*
 * Shows the player's profile popup. On the first Show, a single UI_Profile instance is loaded and
 * instantiated, and static fields keep it for reuse until a Logout event clears them. Show opens
 * the popup and sends a profile/get request. The request's callback only stores the JSON and
 * raises the static refreshData flag, and the next Update then calls DataHandler. DataHandler
 * broadcasts a Hashtable of user values, ranks and production figures to child widgets. The
 * component also builds the head picker, switches between it and the bottom panel, and routes
 * clickDelegate messages to buying and changing the head.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using LitJson;
using DG.Tweening;

/// <summary>
/// The static fields (root, popup, jsonData, refreshData, request, requestItem) are shared by every
/// instance, so the loaded prefab and the last reply outlive a hide; the instance fields hold the
/// head picker and pet state.
/// </summary>
public class UIProfile : MonoBehaviour {
	public UnityEngine.UI.Image[] pets;
	private GameObject itemPrefab;
	public GameObject _EditHead;
	public GameObject _BottomContainer;
	public HeadImage HeadImage;
	private static GameObject root;
	private static Popup popup;
	[HideInInspector]
	public static bool isAllHide = true;
	private static GameAssetRequest requestItem;
	private HeadImage HeadItem;
	private static JsonData jsonData;
	/// <summary>
	/// Set by the HTTP callback and cleared in Update, so DataHandler runs inside the frame loop
	/// rather than inside the callback.
	/// </summary>
	private static bool refreshData;
	public Button _EditButton;
	private static GameAssetRequest request;
	private bool headsInited;
	private bool isEditHeadShow = false;

	[SerializeField]
	NickAndIconsUtil vipName;
	[SerializeField]
	Image privilegeEnter;

	public Text UidLabel;
	public Text WorldRankLabel;
	public Text LocalRankLabel;
	public Text FriendRankLabel;
	public Text StarLabel;
	public Text UnionNameLabel;
	public Text UnionMemberLabel;
	public Text PowerRankLabel;
	public Text ContriRankLabel;
	public Button JoinUnionButton;

	public GameObject NonUnion;
	public GameObject JoinedUnion;

	public GameObject UnLockUnion;
	public GameObject NoOpenUnion;

	public Text OpenUnionTimeText;

	public Image FlagImage;

	/// <summary>
	/// Pet IDs reported by the server; ShowPets adds only IDs not already present and never clears
	/// the list, so IDs from earlier replies remain.
	/// </summary>
	private List<int> petList = new List<int>();

	/// <summary>
	/// Clears the static popup references so the next Show reloads the prefab; it also unsubscribes
	/// itself, because Awake subscribes the same static handler again for each new instance.
	/// </summary>
	static void OnLogout(object o)
	{
		EventCenter.RemoveListener("Logout", OnLogout);
		root = null;
		popup = null;
		refreshData = false;
	}

	/// <summary>
	/// Union panels and pet icons are set before any server data arrives, so the pets first reflect
	/// the possibly empty petList until ShowPets updates them.
	/// </summary>
	void Awake()
	{
		EventCenter.AddListener("Logout", OnLogout);
		this.JoinUnionButton.onClick.AddListener(this.OnJoinUnion);
		this.ShowUnion();
		SetPet();
	}

	void Start()
	{
		ShowProfile();
	}

	/// <summary>
	/// Does nothing while unions are closed; otherwise it opens union tab 0 and then closes this
	/// popup.
	/// </summary>
	void OnJoinUnion()
	{
		if (!UnionDefine.IsUnionOpen)
		{
			return;
		}
		UnionUIManager.GetInstance().ShowUnion(0);
		this.hide();
	}

	void Update()
	{
		if(refreshData)
		{
			refreshData = false;
			DataHandler();
		}
	}

	/// <summary>
	/// Yields until the asynchronous prefab load finishes; once root exists the body is skipped, so
	/// repeated calls create only one popup.
	/// </summary>
	public static IEnumerator Initialize()
	{
		if (root == null)
		{
			request = GameAssets.LoadAsync<GameObject>("Profile/UI_Profile");
			yield return request;
			GameObject c = request.asset as GameObject;
			root = GameObject.Instantiate<GameObject>(c);
			root.name = "UI_Profile";
			popup = root.GetComponent<Popup>(); 
		}
	}

	/// <summary>
	/// Fills the labels from local user data; the three rank labels show 0 as placeholders until
	/// DataHandler broadcasts the server values.
	/// </summary>
	void ShowProfile()
	{
		this.SetNick();
		UidLabel.text = string.Format("(UID：{0})", Global.userData.uid);
		StarLabel.text = Global.userData.stars.ToString();
		WorldRankLabel.text = string.Format("{0}{1}", Language.GetText("UI.info.world"), 0);
		LocalRankLabel.text = string.Format("{0}{1}", Language.GetText("UI.info.local"), 0);
		FriendRankLabel.text = string.Format("{0}{1}", Language.GetText("UI.info.friend"), 0);

		this.HeadImage.SetHead(Global.userData.head, Global.userData.headUrl);
	}

	private void SetNick()
	{
		// The same 6 is passed to ShortenNick in MakeHash; clicking the VIP icon closes this
		// popup.
		var info = new NickAndIconsUtil.NickInfo(Global.userData.nick, 6);
		info.SetVipStatus(Global.userData.Vip.Status, true, true);
		info.SetPrivilege(Global.userData.privilegeType);
		info.onVipIconClick = this.hide;
		this.vipName.Init(info);
	}

	/// <summary>
	/// For any combination of the three flags exactly one of the four panels is active: not open,
	/// open but locked, unlocked but not joined, or joined. For example, open, unlocked and not
	/// joined shows only NonUnion and returns before any union data is read.
	/// </summary>
	private void ShowUnion()
	{
		this.UnLockUnion.SetActive(!UnionManager.Instance.IsUnLock && UnionDefine.IsUnionOpen);
		this.JoinedUnion.SetActive(UnionManager.Instance.IsJoinUnion && UnionManager.Instance.IsUnLock && UnionDefine.IsUnionOpen);
		this.NonUnion.SetActive(!UnionManager.Instance.IsJoinUnion && UnionManager.Instance.IsUnLock && UnionDefine.IsUnionOpen);
		this.NoOpenUnion.SetActive(!UnionDefine.IsUnionOpen);
		if (!UnionDefine.IsUnionOpen)
		{
			this.OpenUnionTimeText.text = UnionManager.Instance.Utils.GetStartTimeDay().ToString();
		}
		if (!UnionManager.Instance.IsJoinUnion)
		{
			return;
		}

		var unionData = UnionManager.Instance.UnionData.GetMyUnionData();
		this.UnionNameLabel.text = string.Format(Language.GetText("UI.Profile.UnionName"), unionData.Name);
		this.UnionMemberLabel.text = string.Format(Language.GetText("UI.Profile.UnionPosition"), UnionManager.Instance.UnionData.GetPositionName());
		this.FlagImage.sprite = UnionManager.Instance.Utils.GetUnionFlage(UnionManager.Instance.UnionData.GetMyUnionData().Flag);
		this.PowerRankLabel.text = string.Format(Language.GetText("UI.Profile.UnionContriRank"), 0);
		this.ContriRankLabel.text = string.Format(Language.GetText("UI.Profile.UnionPowerRank"), 0);
	}

	void OnDestroy()
	{
		EventCenter.RemoveListener("Logout", OnLogout);
		if(requestItem != null)
			requestItem.Unload();
		request.Unload();
	}
	
	/// <summary>
	/// Global.locked is held only while the prefab loads. The popup animation starts without
	/// waiting, the profile request goes out, and a WindowChange event registers hide as this
	/// window's close action.
	/// </summary>
	public static IEnumerator Show()
	{
		if (root == null)
		{
			Global.locked = true;
			yield return Initialize();
			Global.locked = false;
		}
		CoroutineProxy.Start(popup.Show());
		GetProfileData();
		BackInfo backInfo = new BackInfo(root.name);
		backInfo.close = root.GetComponent<UIProfile>().hide;
		EventCenter.Invoke("WindowChange", backInfo);
	}

	/// <summary>
	/// The callback stores the reply in the static jsonData even when it fails, which is why
	/// MakeHash checks the ret code again; only code 0 schedules a refresh.
	/// </summary>
	public static void GetProfileData()
	{
		Global.loadingActive = true;

		WWWForm form = new WWWForm();
		form.AddField("familyId", UnionManager.Instance.UnionId);
		HTTP.Submit("profile/get", form, (ret) =>
		                                   {
                                            jsonData = ret;
			                                int code = JsonUtils.GetRequestRet(jsonData);
			                                if (code == 0)
			                                {
                                                refreshData = true;
				                            }
			                                else
			                                {
				                                NetUtils.BadNetwork();
			                                }
		                                   });
		Global.loadingActive = false;
	}

	/// <summary>
	/// Also leaves the head editor for the bottom panel, so the popup reopens in its default view.
	/// </summary>
	public void hide()
	{
		AutoHide();
		if (isEditHeadShow)
		{
			this._BottomContainer.SetActive(true);
			this._EditHead.SetActive(false);
			this.isEditHeadShow = !this.isEditHeadShow;
		}
	}

	/// <summary>
	/// Static so the popup can be closed without an instance; Initialize must already have set root
	/// and popup.
	/// </summary>
	public static void AutoHide()
	{
		CoroutineProxy.Start(popup.Hide());
		BackInfo backInfo = new BackInfo(root.name);
		EventCenter.Invoke("CloseWindow", backInfo);
	}
	
	/// <summary>
	/// Reactivates the object and rebuilds everything from the stored reply. Guests get the head
	/// picker built, and other players have the edit button hidden.
	/// </summary>
	void DataHandler()
	{
		gameObject.SetActive(true);

		this.SetNick();

		// MakeHash also calls ShowPets on a successful reply, so the pet icons update during this
		// step.
		gameObject.BroadcastMessage("updateData", MakeHash());
		this.HeadImage.SetHead(Global.userData.head, Global.userData.headUrl);

		if(!Global.isGuest)
		{
			_EditButton.gameObject.SetActive(false);
		}
		else
		{
			CoroutineProxy.Start(initHeads());
		}

		privilegeEnter.enabled = Global.userData.privilegeEnter >= 0;
		privilegeEnter.enabled = false;
		if (privilegeEnter.enabled)
		{
			var wakeup = LoginPlatformManager.Instance.Msdk.WakeUpMessageExt;
			if (wakeup != null)
			{
				Dictionary<string, int> source = new Dictionary<string, int>(2);
				source.Add("WX_GameCenter", 0);
				source.Add("sq_gamecenter", 1);
				int num;
				if (source.TryGetValue(wakeup, out num))
				{
					switch (num)
					{
						case 0:
							privilegeEnter.sprite = Global.assets.nickAssets.GetPrivilegeEnterIcon(PrivilegeEnter.wc);
							break;
						case 1:
							privilegeEnter.sprite = Global.assets.nickAssets.GetPrivilegeEnterIcon(PrivilegeEnter.qq);
							break;
					}
				}
			}
			Utils.SetImageGreyStatus(privilegeEnter, (Global.loginType == 4) || (Global.userData.privilegeEnter == 1));
			privilegeEnter.SetNativeSize();
		}
	}
	
	/// <summary>
	/// Builds the data that DataHandler broadcasts as updateData. Local values always come from
	/// Global.userData, and the server-dependent entries depend on the ret code of jsonData.
	/// </summary>
	Hashtable MakeHash()
	{
		Hashtable ht = new Hashtable();
		ht["name"] = Utils.ShortenNick(Global.userData.nick, 6);
		ht["uid"] = string.Format("(UID：{0})", Global.userData.uid);

		ht["diamond"] = Global.userData.Diamond.Value;
		ht["level"] = Global.userData.stars;

		ht["tili"] = Global.userData.Energy.ValueInt;
		ht["money"] = Global.userData.Money.ValueText;
		ht["fish"] = Global.userData.Fish.Value;
		ht["heart"] = Global.userData.Heart.Value;
		ht["shell"] = Global.userData.Shell.Value;
		ht["summon"] = Global.userData.Summon.Value;
		ht["wantedCount"] = Global.userData.Wanted.Value;

		// dayStr is the localized text from the first '/' onward; for a form such as "{0}/day" it
		// is "/day", which is appended to each production figure. The text must contain '/', or
		// IndexOf gives -1.
		string origin = Language.GetText("Map.DailyMoneyForm");
		string dayStr = origin.Substring(origin.IndexOf('/'));
		ht["dayPer"] = dayStr;

		Sprite shield = UIMain.shields[0],
			shieldGray = UIMain.shields[1];
		// The shield count picks the full or grey icons: with 2 shields, dun1 and dun2 get
		// shields[0] and dun3 gets shields[1].
		int num = Global.islandData.shield;
		ht["dun1"] = (num > 0 ? shield : shieldGray);
		ht["dun2"] = (num > 1 ? shield : shieldGray);
		ht["dun3"] = (num > 2 ? shield : shieldGray);
		ht["dun1_display"] = true;
		ht["dun2_display"] = true;
		ht["dun3_display"] = true;

		// FB start
		ht.Add("FBConnected", !Global.isGuest);
		// FB end

		int ret = JsonUtils.GetRequestRet(jsonData);
		if (ret == 0)
		{
			LitJson.JsonData rank = JsonUtils.GetJson(jsonData, "rank");
			LitJson.JsonData bigMap = JsonUtils.GetJson(jsonData, "bigMap");
			LitJson.JsonData mineshell = JsonUtils.GetJson(jsonData, "mineshell");
			LitJson.JsonData[] pets = JsonUtils.GetArray(jsonData, "pet");
			
			// A missing rank field defaults to 0, and GetRank prints 0 as a number.
			int worldRank = JsonUtils.GetInt(rank, "world", 0);
			string worldRankStr = Language.GetText("UI.info.world") + GetRank(worldRank);
			ht.Add("worldRank", worldRankStr);

			int localRank = JsonUtils.GetInt(rank, "local", 0);
			string localRankStr = Language.GetText("UI.info.local") + GetRank(localRank);
			ht.Add("localRank", localRankStr);

			int friendRank = JsonUtils.GetInt(rank, "friend", 0);
			string friendRankStr = Language.GetText("UI.info.friend") + GetRank(friendRank);
			ht.Add("friendRank", friendRankStr);

			// Levels are formatted as cur/max; for example, cur 3 and max 10 give "3/10".
			ht.Add("bigMapLevel", JsonUtils.GetInt(bigMap, "cur", 0) + "/" + JsonUtils.GetInt(bigMap, "max", 0));
			ht.Add("bigMapProduct", string.Format("{0}{1}", JsonUtils.GetInt(bigMap, "product", 0), dayStr));
			ht.Add("mineShellLevel", JsonUtils.GetInt(mineshell, "cur", 0) + "/" + JsonUtils.GetInt(mineshell, "max", 0));
			ht.Add("mineShellProduct", string.Format("{0}{1}", JsonUtils.GetInt(mineshell, "product", 0), dayStr));

			ht.Add("ctbRank", string.Format(Language.GetText("UI.Profile.UnionContriRank"), JsonUtils.GetInt(jsonData, "ctbRank", 0)));
			ht.Add("starRank", string.Format(Language.GetText("UI.Profile.UnionPowerRank"), JsonUtils.GetInt(jsonData, "starRank", 0)));
			
			ShowPets(pets);
		}
		else
		{
			// On a failed reply the ranks use GetRank(-1), the four map and shell values are the
			// int 0 rather than strings, and ctbRank and starRank are left out.
			string worldRankStr = Language.GetText("UI.info.world") + GetRank(-1);
			ht.Add("worldRank", worldRankStr);

			string localRankStr = Language.GetText("UI.info.local") + GetRank(-1);
			ht.Add("localRank", localRankStr);

			string friendRankStr = Language.GetText("UI.info.friend") + GetRank(-1);
			ht.Add("friendRank", friendRankStr);

			ht.Add("bigMapLevel", 0);
			ht.Add("bigMapProduct", 0);
			ht.Add("mineShellLevel", 0);
			ht.Add("mineShellProduct", 0);
		}
		return ht;
	}

	/// <summary>
	/// Merges the server's pet IDs into petList without duplicates, then redraws every slot.
	/// </summary>
	void ShowPets(JsonData[] petData)
	{
		foreach (var item in petData)
		{
			int petID = JsonUtils.GetInt(item, "petId", 0);
			if (!petList.Contains(petID))
			{
				petList.Add(petID);
			}
		}
		SetPet();
	}

	/// <summary>
	/// Walks the configured pet IDs and the image slots together and stops when either runs out, so
	/// extra slots stay untouched. Each sprite is looked up by casting the pet ID to
	/// ConfirmMsgType, and isShow, which also drives the grey status, is true when the server
	/// listed that pet.
	/// </summary>
	void SetPet()
	{
		var list = Pet.GetAllIDs();
		for (int i = 0; i < list.Count && i < pets.Length; i++)
		{
			int petID = (int)list[i];
			pets[i].gameObject.SetActive(true);
			pets[i].sprite = Global.assets.petAndPropIcon.GetSprite((ConfirmMsgType)petID);
			var uip = pets[i].GetComponent<UIProfilePetItem>();
			uip.isShow = petList.Contains(petID);
			Utils.SetImageGreyStatus(pets[i], uip.isShow);
			if (uip.isShow)
			{
				isAllHide = false;
			}
		}
	}

	/// <summary>
	/// Both -1, used for a failed reply, and any rank above 1000 return the Leaderboard.TopGlobal1
	/// text; every other value, including 0, is printed as a number. For example, 1500 gives the
	/// text and 42 gives "42".
	/// </summary>
	string GetRank(int rank)
	{
		string rankStr = string.Empty;
		if(rank == -1)
		{
			rankStr = Language.GetText("Leaderboard.TopGlobal1");
		}
		else if(rank > 1000)
		{
			rankStr = Language.GetText("Leaderboard.TopGlobal1");
		}
		else
		{
			rankStr = rank.ToString();
		}
		return rankStr;
	}
	
	public void ConnectFB()
	{
		EventCenter.Invoke("BindAccount", 1);
	}

	/// <summary>
	/// Acts only when the table has both "type" and "targetName", and casts both to string. For
	/// "profile", "Buy" opens the shop after hiding, and "h" selects the head whose id is the
	/// parent object's name.
	/// </summary>
	void clickDelegate(Hashtable ht)
	{
		if (ht.ContainsKey("type")
			&& ht.ContainsKey("targetName"))
		{
			string type = (string)ht["type"];
			string targetName = (string)ht["targetName"];
			if (type == "profile")
			{
				switch (targetName)
				{
					case "Buy":
						StartCoroutine(Buy());
						break;
					case "h":
						// Convert.ToInt32 needs a numeric parent name; initHeads names each head
						// item by its number.
						int id = Convert.ToInt32(((GameObject)ht["target"]).transform.parent.name);
						
						WWWForm form = new WWWForm();
						form.AddField("cur_pic", id);

						//由于等待服务器返回时间比较长，故先于服务器返回前改变显示的选中头像
						this.HeadImage.SetHead(id, Global.userData.headUrl);
						Global.userData.head = id;
						_EditHead.BroadcastMessage("updateData", Utils.Hash("selected_display", false));

						//头像编辑器选中框先取消，再设置
						GameObject headImage = _EditHead.transform.FindChild("Edit/Wrapper/" + id).gameObject;
						headImage.BroadcastMessage("updateData", Utils.Hash("selected_display", true));

						// A successful reply sets the same id again; a failed reply leaves the
						// head that was already shown in place.
						HTTP.Submit("userinfo/update", form, (ret) =>
						                                 {
							                                 if (JsonUtils.GetRequestRet(ret) == 0)
							                                 {
								                                 Global.userData.head = id;
							                                 }
						                                 });
						break;
				}
			}
			//编辑头像界面的Headimg
			else if (type == "HeadEvt")
			{
				// Unlike the "h" path, the head changes only after a successful reply; targetName
				// must be numeric for Convert.ToInt32.
				WWWForm form = new WWWForm();
				form.AddField("cur_pic", targetName);
				HTTP.Submit("userinfo/update", form, (ret) =>
				{
					if ((int)ret["ret"] == 0)
					{
						Hashtable hash = new Hashtable();
						hash["head"] = "head/" + targetName;
						gameObject.BroadcastMessage("updateData", hash);
						Global.userData.head = Convert.ToInt32(targetName);
					}
				});
			}
		}
	}

	/// <summary>
	/// Starts the hide, waits half a second, then opens shop tab 0.
	/// </summary>
	IEnumerator Buy()
	{
		this.hide();
		yield return new WaitForSeconds(0.5f);
		UIShop.Show(0);
	}

	/// <summary>
	/// Runs at most once per instance. headsInited is set only at the very end, so ShowEditHead
	/// does nothing until every head is built. The loop yields once per head, spreading the
	/// instantiation of heads 1 to Config.HeadCount over frames.
	/// </summary>
	IEnumerator initHeads()
	{
		if(headsInited)
			yield break;
		Transform headParentTrans = _EditHead.transform.FindChild("Edit/Wrapper");
		int headCount = 1;
		int dest = Config.HeadCount;
		Hashtable ht = new Hashtable();
		requestItem = GameAssets.LoadAsync<GameObject>("Profile/UI_Profile_Item");
		yield return requestItem;
		itemPrefab = requestItem.asset as GameObject;
		if(!Global.isGuest)
		{
			ht["selected_display"] = Global.userData.head == 0;
			GameObject headImage = GameObject.Instantiate(itemPrefab) as GameObject;
			headImage.name = "0";
			var img = headImage.GetComponent<ImgUtils>();
			img.round = true;
			headImage.BroadcastMessage("updateData", ht);
			headImage.transform.SetParent(headParentTrans, false);
		}

		for (; headCount <= dest; ++headCount)
		{
			ht["selected_display"] = Global.userData.head == headCount;
			GameObject headImageClone = GameObject.Instantiate(itemPrefab) as GameObject;
			headImageClone.name = headCount.ToString();

			headImageClone.transform.SetParent(headParentTrans, false);

			HeadItem = headImageClone.GetComponentInChildren<HeadImage>();
			HeadItem.SetHead(headCount, Global.userData.headUrl);

			yield return 0;
		}

		if(!Global.isGuest)
		{
			dest++;
		}
		// The wrapper is 105 units tall per row of four. With 10 heads, ceil(10/4) = 3 gives 315,
		// and the extra head 0 adds one to the count when it is built.
		RectTransform sizeRect = headParentTrans.GetComponent<RectTransform>();
		Vector2 deltaSize = sizeRect.sizeDelta;
		deltaSize.y = 105 * Mathf.CeilToInt(dest/4.0f);
		sizeRect.sizeDelta = deltaSize;
		headsInited = true;
	}

	/// <summary>
	/// Each call switches between the head editor and the bottom panel. The newly shown group fades
	/// in from alpha 0 over 0.5 s, and the edit button is enabled when the fade completes.
	/// </summary>
	public void ShowEditHead()
	{
		if (!this.headsInited)
			return;
		this.isEditHeadShow = !this.isEditHeadShow;
		CanvasGroup showGroup = _EditHead.GetComponent<CanvasGroup>();
		CanvasGroup hideGroup = _BottomContainer.GetComponent<CanvasGroup>();
		if (this.isEditHeadShow)
		{
			this._BottomContainer.SetActive(false);
			this._EditHead.SetActive(true);
			showGroup.alpha = 0f;
			showGroup.DOFade(1f, 0.5f).OnComplete(() => 
			{
				this._EditButton.enabled = true;
			});
		}
		else
		{
			this._EditHead.SetActive(false);
			this._BottomContainer.SetActive(true);
			hideGroup.alpha = 0f;
			hideGroup.DOFade(1f, 0.5f).OnComplete(() =>
			{
				this._EditButton.enabled = true;
			});
		}
	}

	public void InviteFriends()
	{
		StartCoroutine(this._InviteFriends());
	}

	/// <summary>
	/// Hides first, waits half a second, then opens the friends screen with ShopType.None.
	/// </summary>
	IEnumerator _InviteFriends()
	{
		this.hide();
		yield return new WaitForSeconds(0.5f);
		FriendsController.GetInstance().Route(null, ShopType.None);
	}
}
