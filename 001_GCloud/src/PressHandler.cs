/*
 * Raises OnPress as soon as a pointer goes down on this object, not on release or click.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class PressHandler : MonoBehaviour, IPointerDownHandler, IEventSystemHandler
{
	[Serializable]
	public class ButtonPressEvent : UnityEvent
	{
	}

	public ButtonPressEvent OnPress = new ButtonPressEvent();

	public void OnPointerDown(PointerEventData eventData)
	{
		OnPress.Invoke();
	}
}
