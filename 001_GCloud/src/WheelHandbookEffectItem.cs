/*
 * Shows one text item and reports its index to Show's callback after _fly seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XLua;

public class WheelHandbookEffectItem : MonoBehaviour
{
	[SerializeField]
	private GameObject _outline;

	[SerializeField]
	private Text _txt;

	private int _index;
	private Action<int> _callBack;

	[SerializeField]
	private float _fly = 0.22f;

	public void Show(int index, string content, Action<int> callBack)
	{
		_index = index;
		_callBack = callBack;

		// Turning the object off and then on makes it go through disable and enable again, even if
		// it was already active.
		gameObject.SetActive(false);
		_txt.text = content;
		gameObject.SetActive(true);

		StartCoroutine(ShowMotion());
	}

	private IEnumerator ShowMotion()
	{
		yield return new WaitForSeconds(_fly);

		_callBack(_index);
	}
}
