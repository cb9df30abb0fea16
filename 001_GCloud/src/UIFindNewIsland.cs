/*
 * Drives the panel shown when a new island is found: it shows the island name and either a loading
 * percentage or a fixed message, and plays a sound one second after opening. Confirming either
 * shares at once (toggle on), asks through the UIToShare window when a share reward exists, or
 * simply calls onConfirm. Sharing shows the player's head and name over a capture area, saves that
 * part of the screen as a PNG, and hands it to the share call; the share result then triggers
 * onConfirm. Hide later claims the share reward if one is due, then plays the hide animation.
 */
using System.Collections;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIFindNewIsland : MonoBehaviour
{
	public Text islandName;

	public Text content;

	public Toggle shareToggle;

	public UnityAction onConfirm;

	public Image shareRewardIcon;

	public Text shareRewardNum;

	public GameObject captureImage;

	public HeadImage headImage;

	public GameObject confirmBtn;

	public Text myName;

	private Animator animator;

	private bool _isShareSucc;

	private bool isShare;

	private bool _hasReward;

	/// <summary>
	/// The setter refreshes the text only when the value changes, while loadingActive always
	/// refreshes it.
	/// </summary>
	public float progress
	{
		get
		{
			return this.mProgress;
		}
		set
		{
			if (this.mProgress != value)
			{
				this.mProgress = value;
				this.SetContent();
			}
		}
	}

	public bool loadingActive
	{
		get
		{
			return this.mLoadingActive;
		}
		set
		{
			this.mLoadingActive = value;
			this.SetContent();
		}
	}

	private void Awake()
	{
		animator = GetComponent<Animator>();
		// Kept hidden until ShowBtnToggle runs; while it is inactive, OnConfirm skips sharing and
		// calls onConfirm directly.
		shareToggle.gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		islandName.text = AssetBundleManager.GetIslandAsset(Global.islandData.islandId).islandName;
		loadingActive = false;
		progress = 0f;
		StartCoroutine(PlayAudio());
		shareToggle.isOn = FriendsController.GetInstance().GetShareDefault(TencentShareType.FindIsland);
	}

	public void ShowBtnToggle()
	{
		shareToggle.gameObject.SetActive(!Global.IsHideShareEntry);
		shareToggle.isOn = FriendsController.GetInstance().GetShareDefault(TencentShareType.FindIsland);
		// A reward exists only when the island has a non-empty share reward key. Without one, the
		// whole reward row (the parent of shareRewardNum) is hidden.
		_hasReward = !string.IsNullOrEmpty(Global.islandData.shareRewardKey);
		shareRewardNum.transform.parent.gameObject.SetActive(_hasReward);
		if (_hasReward)
		{
			shareRewardIcon.sprite = Global.userData.GetUserPropertyData(Global.islandData.shareRewardKey).IconSprite;
			shareRewardNum.text = Global.islandData.shareRewardNum.ToString();
		}
	}

	private void ShowShareInfo()
	{
		headImage.SetHead(Global.userData.head, Global.userData.headUrl, null);
		myName.text = Global.userData.nick.ToString();
		// Cancels out the parent's x scale so the capture area shows at unit size. For example, a
		// parent scale of 0.8 gives a local scale of 1.25.
		captureImage.transform.localScale = new Vector3(1f, 1f, 1f) * (1f / captureImage.transform.parent.localScale.x);
		captureImage.gameObject.SetActive(true);
	}

	private void HideShareInfo()
	{
		captureImage.gameObject.SetActive(false);
	}

	private IEnumerator PlayAudio()
	{
		yield return new WaitForSeconds(1f);
		AudioPlayer.Play("NewIslandUI.mp3");
	}

	public void OnConfirm()
	{
		string shareRewardKey = Global.islandData.shareRewardKey;
		_isShareSucc = false;
		// The toggle's state is saved as the new default after whichever branch runs, including
		// the direct-confirm ones.
		if (shareToggle.gameObject.activeSelf)
		{
			if (shareToggle.isOn)
			{
				isShare = true;
				StartCoroutine(Utils.KeepLocked(CaptureShare(ToShareFinishCallBack)));
			}
			else if (!string.IsNullOrEmpty(shareRewardKey))
			{
				StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIToShare, ToShareCallBack, null));
			}
			else
			{
				Confirm();
			}
		}
		else
		{
			Confirm();
		}
		FriendsController.GetInstance().SetShareDefault(TencentShareType.FindIsland, shareToggle.isOn);
	}

	private void ToShareCallBack(object obj)
	{
		// The result is cast to bool. True takes the same capture-and-share path as a ticked
		// toggle, and sets isShare so that Hide can later claim the reward.
		isShare = (bool)obj;
		if (isShare)
		{
			StartCoroutine(Utils.KeepLocked(CaptureShare(ToShareFinishCallBack)));
		}
		else
		{
			Confirm();
		}
	}

	private IEnumerator CaptureShare(ShareCallback onShareResult = null)
	{
		yield return new WaitForSeconds(0.4f);
		ShowShareInfo();
		// Waiting for the end of the frame makes the share info drawn before ReadPixels copies the
		// screen.
		yield return new WaitForEndOfFrame();
		yield return CaptureScreen(TencentShareType.FindIsland);
		yield return new WaitForSeconds(0.1f);
		FriendsController.GetInstance().ShareFriend(TencentShareType.FindIsland, onShareResult);
	}

	private IEnumerator CaptureScreenshot(TencentShareType mShareType)
	{
		Rect rect = new Rect((float)Screen.width * 0f, (float)Screen.height * 0f, (float)Screen.width * 1f, (float)Screen.height * 1f);
		Texture2D texture = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
		texture.ReadPixels(rect, 0, 0);
		texture.Apply();
		byte[] bytes = texture.EncodeToPNG();
		string saveFilePath = FriendsController.GetInstance().GetSaveFilePath(false, mShareType);
		File.WriteAllBytes(saveFilePath, bytes);
		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Maps the capture area from canvas units to screen pixels, taking the canvas height as 960.
	/// For a 1440x1920 screen, an area of 600x800 at scale 1 and position 0: scale_y=2, width=1200,
	/// height=1200/0.75=1600, x=(1440-1200)/2=120, y=(1920-1600)/2=160.
	/// </summary>
	private IEnumerator CaptureScreen(TencentShareType mShareType)
	{
		int canvasHeight = 960;
		RectTransform captureRect = captureImage.gameObject.GetComponent<RectTransform>();
		float captureScale = captureImage.transform.localScale.x;
		float scale_y = (float)Screen.height * 1f / (float)canvasHeight;
		float scale_x = captureRect.sizeDelta.x * 1f / captureRect.sizeDelta.y;
		float captureWidth = scale_y * captureRect.sizeDelta.x * 1f * captureScale;
		float captureHeight = captureWidth * 1f / scale_x;
		float captureX = ((float)Screen.width - captureWidth) * 1f / 2f + captureRect.transform.localPosition.x * scale_y;
		float captureY = ((float)Screen.height - captureHeight) * 1f / 2f + captureRect.transform.localPosition.y * scale_y;
		int pixelWidth = (int)captureWidth;
		int pixelHeight = (int)captureHeight;
		Rect captureRange = new Rect(captureX, captureY, pixelWidth, pixelHeight);
		Texture2D m_Texture = new Texture2D((int)captureRange.width, (int)captureRange.height, TextureFormat.RGB24, false);
		m_Texture.ReadPixels(captureRange, 0, 0, false);
		m_Texture.Apply();
		byte[] _bytes = m_Texture.EncodeToPNG();
		string shareFilePath = FriendsController.GetInstance().GetSaveFilePath(false, mShareType);
		File.WriteAllBytes(shareFilePath, _bytes);
		yield return new WaitForEndOfFrame();
	}

	private void ToShareFinishCallBack(FriendShareResult result)
	{
		// The result is stored before Confirm so that Hide can tell whether the share succeeded.
		_isShareSucc = result.IsSucc;
		HideShareInfo();
		Confirm();
	}

	private IEnumerator GerReward()
	{
		HTTPOperation req = HTTP.Submit("userplanet/shareReward");
		yield return req;
		JsonData retData = req.GetJsonData();
		if (JsonUtils.GetRequestRet(retData) == 0)
		{
			JsonData reward = JsonUtils.GetJson(retData, "reward");
			// Global.locked is cleared only while the reward display runs, and set to true again
			// afterwards.
			Global.locked = false;
			yield return MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForIncrement(reward).MultipleWithBox(string.Empty, "box3").Display().WaitForComplete();
			Global.locked = true;
		}
		else
		{
			NetUtils.BadNetwork();
		}
	}

	private void Confirm()
	{
		if (onConfirm != null)
		{
			onConfirm();
		}
	}

	public IEnumerator Hide()
	{
		// The server reward is requested only when sharing was chosen, the share succeeded, and
		// the island has a share reward.
		if (isShare && _isShareSucc && _hasReward)
		{
			yield return GerReward();
		}
		animator.SetTrigger("Hide");
	}

	public void OnHideComplete()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void SetContent()
	{
		// Otherwise the percentage is truncated, so a progress of 0.456 shows "45%".
		if (mProgress == 1f || !mLoadingActive)
		{
			content.text = Language.GetText("FindNewIsland.content");
		}
		else
		{
			content.text = (int)(mProgress * 100f) + "%";
		}
	}

	private void OnTencentCallBack(FriendShareResult result)
	{
		// A destroyed Unity object converts to false, so Confirm is skipped once this panel is
		// gone.
		if ((bool)this)
		{
			Confirm();
		}
	}

	private float mProgress;

	private bool mLoadingActive;
}
