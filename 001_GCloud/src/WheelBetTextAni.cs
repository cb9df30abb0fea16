using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// When "WheelMultipleChange" brings a multiple that differs from the last one applied, reloads the
/// bet texts and tweens aniPercent from 0 to 1 over 0.35s. The setter passes each value to every
/// WheelBetItemAni, so the labels rise and swap text at 1. Because multiplePrevious starts at 1, a
/// first change to 1 is ignored.
/// </summary>
public class WheelBetTextAni : WheelDynamicTexts {
	[SerializeField] WheelLocalizationText[] textsForBet;
	[SerializeField] WheelBetItemAni[] aniItems;

	int multiple;
	int multiplePrevious = 1;

	Tween tween;

	[HideInInspector] public float _aniPercent;

	void Awake() {
		EventCenter.AddListener("WheelMultipleChange", StartChange);
	}

	void OnDestroy() {
        EventCenter.RemoveListener("WheelMultipleChange", StartChange);
	}

	void StartChange(object _multiple) {
        multiple = (int)_multiple;
		if (NeedChangeMultiple) {
            OnMultipleChange();
		}
	}
	
	void InitBetData() {
		Init(BetData.GetDatasFromMultiple(multiple), textsForBet);
	}

	void OnMultipleChange() {
        InitBetData();
		multiplePrevious = multiple;
            Play();
	}

	void Play() {
		CoroutineProxy.Start(Utils.KeepLocked(0.35f));
		if (tween != null) {
			tween.Kill();
		}
		// A killed tween leaves aniPercent mid-way, and the new tween starts from there; on
		// completion the field is reset without moving the labels.
		tween = DOTween.To(()=> { return aniPercent; }, x => { aniPercent = x; }, 1, 0.35f).OnComplete(delegate () {
			_aniPercent = 0f;
			tween = null;
		});
	}

	public float aniPercent {
		get {
			return _aniPercent;
		}
		set {
			_aniPercent = value;
			SetTextsPosition(_aniPercent);
		}
	}

	//执行实现平移操作
	void SetTextsPosition(float percent) {
		for (int i = 0; i < aniItems.Length; i++) {
			aniItems[i].SetPosition(percent);
		}
	}

	//数值改变
	bool NeedChangeMultiple {
		get {
            return multiple != multiplePrevious;
		}
	}
}
