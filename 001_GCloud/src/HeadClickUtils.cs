/*
 * Turns the graphic on this object into a clickable head that opens the shared friend-options
 * popup at its position. Awake ensures a Button (keeping SpriteSwap, otherwise no transition),
 * wires its click and ensures click audio. Clicks do nothing until Init has supplied the callback
 * that builds the popup's CheckIslandInfo.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(MaskableGraphic))]
public class HeadClickUtils : MonoBehaviour
{
	public HeadClickUtils()
	{
	}

	private void Awake()
	{
		Button component = base.GetComponent<Button>();
		if (component == null)
		{
			component = base.gameObject.AddComponent<Button>();
			component.transition = Selectable.Transition.None;
		}
		// An existing Button keeps SpriteSwap feedback, but any other transition, such as
		// ColorTint, is switched off.
		if (component.transition != Selectable.Transition.SpriteSwap)
		{
			component.transition = Selectable.Transition.None;
		}
		component.onClick.AddListener(this.OnClick);
		if (base.GetComponent<UIClickAudio>() == null)
		{
			base.gameObject.AddComponent<UIClickAudio>();
		}
	}

	private void OnClick()
	{
		// Before Init the callback is null, so the click is ignored.
		if (this._onClickGetInfoCallBack == null)
		{
			return;
		}
		UIMyFriendMoreOption.Show(base.transform, this._onClickGetInfoCallBack());
	}

	public void Init(HeadClickUtils.OnClickGetInfoHandler callBack)
	{
		this._onClickGetInfoCallBack = callBack;
	}

	private HeadClickUtils.OnClickGetInfoHandler _onClickGetInfoCallBack;

	public delegate CheckIslandInfo OnClickGetInfoHandler();
}
