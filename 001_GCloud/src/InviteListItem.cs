/*
 * Forwards clicks on the assigned button to the onInvite callback, wiring the listener only while
 * the component is enabled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InviteListItem : MonoBehaviour
{
	public UnityAction onInvite;

	public Button inviteButton;

	private void OnEnable()
	{
		inviteButton.onClick.AddListener(OnInvite);
	}

	private void OnDisable()
	{
		inviteButton.onClick.RemoveListener(OnInvite);
	}

	private void OnInvite()
	{
		if (onInvite != null)
		{
			onInvite();
		}
	}
}
