/*
 * Drives a confirm dialog that shows a nickname and level and reports the player's choice once
 * through a callback. Show fills the texts, opens the Popup, scales the panel in and announces it
 * with a WindowChange event whose close action is HideBack. The confirm, cancel and close buttons
 * and that back action each report a result through OnUIClose and then call Hide, which closes the
 * Popup and raises CloseWindow.
 */
using System;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class AnotherSavePanel : MonoBehaviour
{
	public Text nickText;

	public Text levelText;

	public Button confirmButton;

	public Button cancelButton;

	public Button closeButton;

	public CanvasGroup canvasGroup;

	public SkeletonGraphic spineAni;

	private Popup popup;

	private Action<UIConfirmResult> _onClose;

	private void Awake()
	{
		popup = base.gameObject.GetComponent<Popup>();
	}

	/// <summary>
	/// Listeners are added here and removed in OnDisable, so re-enabling the panel does not attach
	/// them twice.
	/// </summary>
	private void OnEnable()
	{
		confirmButton.onClick.AddListener(OnConfirmClick);
		cancelButton.onClick.AddListener(OnCancelClick);
		closeButton.onClick.AddListener(OnCancelClick);
	}

	private void OnDisable()
	{
		confirmButton.onClick.RemoveListener(OnConfirmClick);
		cancelButton.onClick.RemoveListener(OnCancelClick);
		closeButton.onClick.RemoveListener(OnCancelClick);
	}

	/// <summary>
	/// Clears the callback after calling it, so a second close path in the same showing reports
	/// nothing.
	/// </summary>
	private void OnUIClose(UIConfirmResult result)
	{
		if (_onClose != null)
		{
			_onClose(result);
		}
		_onClose = null;
	}

	private void OnConfirmClick()
	{
		OnUIClose(UIConfirmResult.Confirm);
		Hide();
	}

	private void OnCancelClick()
	{
		OnUIClose(UIConfirmResult.Cancel);
		Hide();
	}

	public void Show(string nick, int level, Action<UIConfirmResult> onClose)
	{
		if (!popup.visible)
		{
			_onClose = onClose;
			// The coroutine is started before the object is activated below, so it goes through
			// CoroutineProxy rather than this component's StartCoroutine.
			CoroutineProxy.Start(popup.Show());
			nickText.text = nick;
			levelText.text = level.ToString();
			base.gameObject.SetActive(true);
			canvasGroup.blocksRaycasts = true;
			DOTween.Kill(base.transform);
			base.transform.DOScale(1f, 0.3f);
			BackInfo backInfo = new BackInfo(base.name);
			backInfo.close = HideBack;
			EventCenter.Invoke("WindowChange", backInfo);
		}
	}

	public void Hide()
	{
		if (popup.visible)
		{
			StartCoroutine(popup.Hide());
			canvasGroup.blocksRaycasts = false;
			BackInfo backInfo = new BackInfo(base.name);
			EventCenter.Invoke("CloseWindow", backInfo);
		}
	}

	private void HideBack()
	{
		OnUIClose(UIConfirmResult.Close);
		Hide();
	}

	private void OnHideComplete()
	{
		if (base.gameObject != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
