/*
 * Base for a popup that announces items collected from a FlyIntoActivityCenterData and then flies
 * the item image away. A subclass calls Show, which resets the fly image and queues a GameTask
 * that shows the popup once ShowPredicate allows it. Claim, also wired to the close button, hides
 * the popup, fires the fly event, completes the task and calls AddGameTask again. This chain
 * presents the data's keys one at a time until none is left.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XLua;


public abstract class FlyIntoActivityCenterBase:MonoBehaviour
{
	[SerializeField]
	protected Popup popUp;
	[SerializeField]
	protected Text count;
	[SerializeField]
	protected Text content;
	[SerializeField]
	protected Image img;
	[SerializeField]
	protected Image flyImg;
	[SerializeField]
	protected Transform flyEndTran;
	[SerializeField]
	protected RectTransform root;
	[SerializeField]
	private Button btnClose;
	protected GameTask task;
	/// <summary>
	/// Set while a popup is queued or shown, so AddGameTask won't start a second one.
	/// </summary>
	private bool visible;
	protected FlyIntoActivityCenterData data;
	protected bool showEnable = true;
	protected Vector2[] m_PiecePositionArray;

	private void Awake()
	{
		flyImg.gameObject.SetActive(false);
		btnClose.onClick.AddListener(Claim);
	}

	private void OnDestroy()
	{
		Release();
		btnClose.onClick.RemoveListener(Claim);
	}

	protected abstract IEnumerator SetImageResource(Hashtable hs = null);

	protected abstract void InitImagePosition();

	protected abstract void GetImagePosition(string propertyName);

	protected abstract string GetContentString(string key);

	protected abstract void Release();

	protected abstract void SetImageSize(Image image);

	protected void InitImage()
	{
		InitImagePosition();
		flyImg.gameObject.SetActive(false);
		// The fly copy starts hidden at 0.7 scale on top of img with the same sprite.
		flyImg.transform.localScale = Vector3.one * 0.7f;
		flyImg.transform.position = img.transform.position;
		flyImg.sprite = img.sprite;
	}

	protected void Show()
	{
		InitImage();
		AddGameTask();
	}

	private void AddGameTask()
	{
		// Uses the data's first key. A missing key or a non-positive value stops it.
		if (data.GetFirstKey() != string.Empty && !visible)
		{
			visible = true;
			string key = data.GetFirstKey();
			if (string.IsNullOrEmpty(key) || data.GetValue(key) <= 0)
			{
				return;
			}
			img.sprite = data.GetImage(key);
			SetImageSize(img);
			GetImagePosition(key);
			int value = data.GetValue(key);
			count.text = "X " + value.ToString();
			content.text = GetContentString(key);
			// The GameTask is created once and reused for each later key.
			task = task ?? new GameTask(ShowInternel, 1, ShowPredicate);
			task.Invoke();
			// Subtracts the whole shown amount so the next AddGameTask call moves on to another
			// key.
			data.DecreaseValue(key, value);
		}
	}

	private bool ShowPredicate()
	{
		// Beyond the camera checks, the popup waits until showEnable is on and no busy state or
		// guide is active.
		return (Global.camera.isPlayOrIsland || Global.camera.status == CameraStatus.MapGold || Global.camera.status == CameraStatus.Map)
			&& showEnable && !Global.busy && !MapGuide.IsGuiding && !BetGuide.inGuide
			&& Global.camera.status == CameraStatus.Play;
	}

	protected virtual void ShowInternel()
	{
		AudioPlayer.Play("cong.mp3");
		CoroutineProxy.Start(popUp.Show());
	}

	private IEnumerator CloseAndFly()
	{
		// The image flies only after the hide animation finishes, and the next key is tried after
		// the task completes.
		yield return Utils.KeepLocked(popUp.Hide());
		ImageFly();
		task.Complete();
		visible = false;
		AddGameTask();
	}

	public void Claim()
	{
		CoroutineProxy.Start(CloseAndFly());
	}

	private void ImageFly()
	{
		// In other camera states nothing flies, but the task still completes.
		if (Global.camera.status == CameraStatus.Play || Global.camera.status == CameraStatus.Island)
		{
			flyImg.sprite = img.sprite;
			flyImg.gameObject.SetActive(false);
			Hashtable ht = new Hashtable();
			ht["sprite"] = img.sprite;
			ht["startTransform"] = img.transform;
			EventCenter.Invoke("FlyImage4Piece", ht);
		}
	}
}
