/*
 * Drives one bet label on the wheel. On "WheelMultipleChange" the label turns visible and its mask
 * is enabled. WheelBetTextAni then feeds SetPosition a 0–1 percent, and the label rises up to 50
 * units along a curve. At 1 it snaps back and shows its BetData entry, or hides if its index is 0.
 * On a matching "money" reward event, a negative-index label pops up and fades, while a
 * positive-index label flashes the multiplied value before reverting.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class WheelBetItemAni : MonoBehaviour {
	/// <summary>
	/// The sign picks the label's role, the absolute value is the 1-based item slot, and 0 hides
	/// the label after each animation.
	/// </summary>
	[SerializeField] int index;
	[SerializeField] Mask mask;

	Vector3 textsStartPosition;
	Vector3 textsDestPosition;

	WheelLocalizationText textHelper;
	Text text;

	Vector3 mLocalPos;

	/// <summary>
	/// Inner control points of a curve from (0,0) to (1,1); only the y of the result scales the
	/// 50-unit rise.
	/// </summary>
	public static Vector2 mark1 = new Vector2(0.34f, 0.15f);
	public static Vector2 mark2 = new Vector2(0.95f, 0.54f);
	public static Vector2 mark3 = new Vector2(0.97f, 1.46f);

	void Awake() {
		EventCenter.AddListener("WheelMultipleChange", PreparePlayAni);
		EventCenter.AddListener("WheelPlayBetRewardEffect", PlayRewardEffect);
	}

	void OnDestroy() {
		EventCenter.RemoveListener("WheelMultipleChange", PreparePlayAni);
		EventCenter.RemoveListener("WheelPlayBetRewardEffect", PlayRewardEffect);
	}

	void Start() {
		text = GetComponent<Text>();
		text.enabled = index > 0;
		textHelper = GetComponent<WheelLocalizationText>();
		textsStartPosition = transform.localPosition;
		// Raised position used by the money pop of negative-index labels.
		textsDestPosition = textsStartPosition + Vector3.up * 50f;
	}

	void PreparePlayAni(object multiple) {
		text.enabled = true;
		MaskEnable(true);
	}
	
	//改变字体的当前Y坐标
	public void SetPosition(float percent) {
		//公式：  目标值 = 原始值 + 增量 * 系数
		transform.localPosition = textsStartPosition + Vector3.up * 50f * (Bezier.GetPoint(Vector2.zero, mark1, mark2, mark3, Vector2.one, percent)).y;
		// Only a call with exactly 1f resets the label.
		if (percent == 1f) {
			OnAniFinish();
		}
	}

	void OnAniFinish() {
		transform.localPosition = textsStartPosition;
		MaskEnable(false);
		// Labels whose index is past the end of BetData.datas keep their old content and stay
		// enabled.
		if (index > BetData.datas.Length) {
			return;
		}
		if (index > 0) {
			SetText();
		}
		else{
            text.enabled = false;
		}
	}

	void SetText() {
		textHelper.SetContent(BetData.datas[GetAbsIndex - 1]);
	}


	void MaskEnable(bool enable) {
		if (mask != null) {
			mask.enabled = enable;
		}
	}

	/// <summary>
	/// For example, -2 and 2 both give 2 and so read datas[1] and items[1].
	/// </summary>
	int GetAbsIndex {
		get {
			if (index < 0) {
				return -index;
			}
                return index;
		}
	}

	void PlayRewardEffect(object data) {
		Hashtable ht = data as Hashtable;
		// rewardIndex must be a boxed int; comparing it with the absolute index lets both labels
		// of a slot respond.
		if ((int)ht["rewardIndex"] != GetAbsIndex) {
			return;
		}
		if ((string)ht["stype"] == "money") {
			// Pops at the raised position, shrinking from scale 5 to 1 in 0.1s. It then grows to
			// 1.4 while fading out over 0.8s, and afterwards resets scale and colour and hides.
			if (index < 0) {
                //正数的文本会变大，消失
				SetTextForMoneyEffect();
				Vector3 destPosition = textsDestPosition;

				transform.localPosition = destPosition;
				Color startColor = text.color;
				Color destColor = text.color;
				destColor.a = 0;
				text.enabled = true;
				AudioPlayer.Play("Wheel_bet_money.mp3");
				transform.localScale = Vector3.one * 5;

				transform.DOScale(1, 0.1f).SetEase(Ease.InQuad)
				.OnComplete(delegate () {
					transform.DOScale(1.4f, 0.8f).SetEase(Ease.OutCubic);
					text.DOColor(destColor, 0.8f).SetEase(Ease.Linear)
					.OnComplete(delegate () {
						transform.localScale = Vector3.one;
						text.color = startColor;
						text.enabled = false;
					});
				});
			} 
			else{
				// Starts at alpha 0.9 and shows the multiplied value after a 0.1s delay. Once
				// faded it reverts to the bet text and fades back in from alpha 0.
				Color startColor = text.color;
				Color destColor = text.color;
				startColor.a = 0.9f;
				text.color = startColor;
				//负数的文本也会出现消失
				text.DOColor(destColor, 0.8f).SetEase(Ease.InExpo).SetDelay(0.1f).OnStart(SetTextForMoneyEffect).
				OnComplete (()=> {
                    SetText();
                    startColor.a = 0f;
                    text.color = startColor;
                    text.DOColor (destColor, 0.8f).SetEase (Ease.OutExpo);
                });
			}
		}
	}

	void SetTextForMoneyEffect() {
		// The item value is scaled by the current multiple; for example, value 100 at Multiple 3
		// shows 300.
		BetItemData data = new BetItemData(Global.wheelData.items[GetAbsIndex - 1].id,
			Global.wheelData.items[GetAbsIndex - 1].type,
			Global.wheelData.items[GetAbsIndex - 1].value * BetData.Multiple, 1);
		textHelper.SetContent(data);
	}
}
