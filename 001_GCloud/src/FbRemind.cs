/*
 * Drives a two-button prompt that reports Confirm, Cancel or, through the back action, Close to a
 * callback supplied to Show. Show stores the callback and defers the actual opening to _Show.
 * _Show waits until the end of the frame, starts the looping Spine animation, activates the panel,
 * opens the Popup and then announces the window with a WindowChange event. Hide closes the Popup
 * and raises CloseWindow.
 */
using System;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class FbRemind : MonoBehaviour
{
	public CanvasGroup fbRemind;

	public Button confirmButton;

	public Button cancelButton;

	private Action<UIConfirmResult> _onClose;

	private Popup popup;

	public SkeletonGraphic spineAni;

	private void Awake()
	{
		popup = base.gameObject.GetComponent<Popup>();
	}

	private void OnEnable()
	{
		confirmButton.onClick.AddListener(OnConfirmClick);
		cancelButton.onClick.AddListener(OnCancelClick);
	}

	private void OnDisable()
	{
		confirmButton.onClick.RemoveListener(OnConfirmClick);
		cancelButton.onClick.RemoveListener(OnCancelClick);
	}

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

	public void Show(Action<UIConfirmResult> onClose)
	{
		// Does nothing if no Popup component was found in Awake or the popup is already showing,
		// so the first callback stays in place.
		if (!(popup == null) && !popup.visible)
		{
			_onClose = onClose;
			CoroutineProxy.Start(_Show());
		}
	}

	private IEnumerator _Show()
	{
		yield return new WaitForEndOfFrame();
		spineAni.ChangeAnimation("animation", true, 1f);
		base.gameObject.SetActive(true);
		fbRemind.blocksRaycasts = true;
		DOTween.Kill(base.transform);
		CoroutineProxy.Start(popup.Show());
		BackInfo backInfo = new BackInfo(base.name);
		backInfo.close = HideBack;
		EventCenter.Invoke("WindowChange", backInfo);
	}

	public void Hide()
	{
		if (popup.visible)
		{
			StartCoroutine(popup.Hide());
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
