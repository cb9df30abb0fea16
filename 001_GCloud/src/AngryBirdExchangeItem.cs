/*
 * One exchange-list row: it holds its prop icons and a reward animator, and on click passes its
 * stored index to the assigned onClick handler, if any.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using XLua;
using System;

[Hotfix]
[System.Serializable]
public class AngryBirdExchangeItem : MonoBehaviour {
	public Image[] icons;
	public Button exchangeBtn;
	public Animator canReward;

	public UnityAction<int> onClick;

	private int ccs;
	public int index {
		get {
			
			return ccs;
		}
		set {
			
			ccs = value;
		}
	}

	public void OnClick() {
		
		if (onClick != null) {
			onClick(index);
		}
	}

	public void SetCanReward(bool value) {
		
		canReward.SetBool("CanReward", value);
	}
}
