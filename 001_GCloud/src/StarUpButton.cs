/*
 * Drives the left-panel button for the seven-day star activity. It shows an animated skeleton
 * while a box reward can be claimed and a static icon otherwise, and pops a six-second tip telling
 * how many stars remain to the next box. Initialize or Show loads and instantiates the prefab
 * once. Awake subscribes to EventCenter events, and OnDestroy removes them and unloads the shared
 * asset request. A star change either shows the tip at once or sets willShowDialog, so the visible
 * setter shows it later.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StarUpButton : MonoBehaviour
{
	private static StarUpButton mInstance;

	private static GameAssetRequest request;

	public GameObject skeleton;

	public GameObject icon;

	public GameObject Dialog;

	public Text dialogText;

	public RectTransform container;

	private Vector2 showPosition;

	private Vector2 hidePosition;

	/// <summary>
	/// Star shortfall per box index that triggers a tip, read in step with starBoxData in
	/// ShowDialog. For example, a box at 10 stars with 5 here tips when the user has exactly 5
	/// stars.
	/// </summary>
	private int[] showTipNeedStars = new int[3] { 5, 3, 3 };

	private int UpPos = -150;

	private int downPos = -237;

	private bool IsBeyondShow;

	private bool willShowDialog;

	private float _updateTime;

	private int mFirstStarUpPerDay;

	private bool mVisible;

	/// <summary>
	/// Returns 1 while remainDay is 0, so the first-of-day tip is skipped then. Otherwise it reads
	/// a prefs key built from remainDay and the user id, and re-reads it on each get while the
	/// cached value is still 0.
	/// </summary>
	private int FirstStarUpPerDay
	{
		get
		{
			if (SevenDaysStarData.Instance.remainDay == 0)
			{
				return 1;
			}
			if (mFirstStarUpPerDay == 0)
			{
				mFirstStarUpPerDay = UserPrefs.GetInt("FirstStarUpPerDay" + SevenDaysStarData.Instance.remainDay + Global.userData.uid, 0);
			}
			return mFirstStarUpPerDay;
		}
		set
		{
			// Writes are ignored when remainDay is 0 or the value is unchanged, so prefs are
			// written only on a real change.
			if (SevenDaysStarData.Instance.remainDay != 0 && mFirstStarUpPerDay != value)
			{
				mFirstStarUpPerDay = value;
				UserPrefs.SetInt("FirstStarUpPerDay" + SevenDaysStarData.Instance.remainDay + Global.userData.uid, mFirstStarUpPerDay);
			}
		}
	}

	private bool visible
	{
		get
		{
			return mVisible;
		}
		set
		{
			// Ignored until an instance exists. Hiding also closes any open tip, and a tip
			// deferred by OnStarChange is shown here when the camera is on the island.
			if (!(mInstance == null) && (mVisible != value || !mInstance))
			{
				mVisible = value;
				if (!mVisible && Dialog.activeSelf)
				{
					Dialog.SetActive(false);
				}
				if (willShowDialog && Global.camera.status == CameraStatus.Island)
				{
					ShowDialog();
				}
				SetIconState();
			}
		}
	}

	private void Awake()
	{
		skeleton.SetActive(false);
		icon.SetActive(false);
		UILeftPanel.SetParent(base.transform);
		EventCenter.AddListener("MainUILeftMenuShow", OnLeftMenuShow);
		EventCenter.AddListener("BeyondFriendActive", OnBeyondfriendActive);
		EventCenter.AddListener("StarChanged", OnStarChange);
		EventCenter.AddListener("StarUpGetBoxReward", OnUpdateState);
		EventCenter.AddListener("CloseStarUp", OnCloseStarUp);
		Dialog.SetActive(false);
	}

	private void Start()
	{
		SetIconState();
	}

	private void OnLeftMenuShow(object obj)
	{
		visible = (bool)obj;
	}

	private void OnCloseStarUp(object obj)
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void OnUpdateState(object obj)
	{
		SetIconState();
	}

	private void SetIconState()
	{
		skeleton.SetActive(SevenDaysStarData.Instance.CanGetReward);
		icon.SetActive(!SevenDaysStarData.Instance.CanGetReward);
	}

	public static IEnumerator Initialize()
	{
		// Loads the prefab only when no instance exists, so repeated calls create no duplicates.
		// The request is kept static so OnDestroy can unload it.
		if (mInstance == null)
		{
			request = GameAssets.LoadAsync<GameObject>("Common/StarUpButton");
			yield return request;
			GameObject gameobj = UnityEngine.Object.Instantiate(request.asset as GameObject);
			gameobj.name = "StarUpButton";
			mInstance = gameobj.GetComponent<StarUpButton>();
		}
	}

	public static void Show()
	{
		CoroutineProxy.Start(Initialize());
	}

	public void OnClick()
	{
		if (!Global.busy && (Global.camera.isPlayOrIsland && Global.activityVisible))
		{
			SevenDaysStarPanel.Show();
		}
	}

	private void OnBeyondfriendActive(object obj)
	{
		UILeftPanel.SetParent(base.transform);
	}

	private void SetPos(bool _isUp)
	{
		// Moves the container only when the state changes; true places it at downPos and false at
		// UpPos.
		if (IsBeyondShow != _isUp)
		{
			IsBeyondShow = _isUp;
			container.anchoredPosition = new Vector3(0f, (!_isUp) ? UpPos : downPos, 0f);
		}
	}

	private void OnStarChange(object obj)
	{
		// Box state is refreshed before SetIconState so the skeleton or icon choice reflects the
		// new star count.
		SevenDaysStarData.Instance.UpdateStarBoxState();
		SetIconState();
		if (mVisible && Global.camera.status != CameraStatus.Island)
		{
			ShowDialog();
		}
		else
		{
			willShowDialog = true;
		}
	}

	private void ShowDialog()
	{
		// willShowDialog is cleared before the early return, so a deferred tip is attempted at
		// most once per star change.
		willShowDialog = false;
		if (SevenDaysStarData.Instance.ShowDialog)
		{
			return;
		}
		// Once per remaining day, shows the gap to the first box not yet reached; for example,
		// boxes at 5 and 10 with 7 stars show 3. The flag is saved even when every box is already
		// reached.
		if (FirstStarUpPerDay == 0)
		{
			for (int i = 0; i < SevenDaysStarData.Instance.starBoxData.Count; i++)
			{
				int star = SevenDaysStarData.Instance.starBoxData[i].star;
				if (Global.userData.stars < star)
				{
					Dialog.SetActive(true);
					dialogText.text = string.Format(Language.GetText("UI.SevenDaysStar.need"), star - Global.userData.stars);
					StartCoroutine(HideDialog());
					break;
				}
			}
			FirstStarUpPerDay = 1;
		}
		// Shows a tip when the user is exactly showTipNeedStars short of a box; a later matching
		// box overwrites the earlier text.
		for (int j = 0; j < SevenDaysStarData.Instance.starBoxData.Count; j++)
		{
			int star2 = SevenDaysStarData.Instance.starBoxData[j].star;
			if (Global.userData.stars == star2 - showTipNeedStars[j])
			{
				Dialog.SetActive(true);
				dialogText.text = string.Format(Language.GetText("UI.SevenDaysStar.need"), star2 - Global.userData.stars);
			}
		}
		// Schedules a hide even when no tip was opened in this call.
		StartCoroutine(HideDialog());
	}

	private IEnumerator HideDialog()
	{
		yield return new WaitForSeconds(6f);
		Dialog.SetActive(false);
	}

	private void OnDestroy()
	{
		EventCenter.RemoveListener("BeyondFriendActive", OnBeyondfriendActive);
		EventCenter.RemoveListener("StarChanged", OnStarChange);
		EventCenter.RemoveListener("StarUpGetBoxReward", OnUpdateState);
		EventCenter.RemoveListener("MainUILeftMenuShow", OnLeftMenuShow);
		EventCenter.RemoveListener("CloseStarUp", OnCloseStarUp);
		request.Unload();
	}
}
