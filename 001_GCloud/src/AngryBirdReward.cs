/*
 * Plays reward animations for a Spine character. PlayReward reads the reward JSON's "type" and
 * sends money, user-property or picture rewards to a matching routine. Each routine instantiates a
 * prefab under this object, animates it with DOTween sequences scaled by the stored timeScale, and
 * destroys it when its sequence ends. Picture rewards fly along a Bezier curve while CatchProp
 * switches the character to "jie" and attaches the sprite to the "guge" slot. The Complete handler
 * registered in OnEnable clears that slot and chains "jie" to "chuxian", then "chuxian" to the
 * looping "daiji".
 */
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using LitJson;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules;
using UnityEngine;
using UnityEngine.UI;

public class AngryBirdReward : MonoBehaviour
{
	public Sprite[] exchangeProps;

	public GameObject moneyPrefab;

	public GameObject userPropPrefab;

	public GameObject exchangePropPrefab;

	public Font energyFont;
	public SkeletonAnimation entry;

	string entrySlot = "guge";
	float timeScale = 1;

	/// <summary>
	/// Runs before OnEnable, so the skeleton is built and entry.state exists when OnEnable
	/// subscribes to it; the character stays hidden until PlayEntryAppear.
	/// </summary>
	void Awake()
    {
		entry.Initialize(false);
		entry.gameObject.SetActive(false);
	}

    private void OnEnable()
    {
		// Paired with the removal in OnDisable so repeated enable cycles never leave more than one
		// subscription.
		entry.state.Complete += OnEntryPlayComplete;
	}

	private void OnDisable()
	{
		entry.state.Complete -= OnEntryPlayComplete;
	}

	public void PlayEntryAppear()
    {
		entry.gameObject.SetActive(true);
		entry.state.SetAnimation(0,"chuxian", false);
	}

	/// <summary>
	/// The timeScale field is also read later inside the picture reward's delayed callback, so a
	/// newer call changes the speed used there.
	/// </summary>
	public void PlayReward(JsonData json, Vector2 startPoint, float timeScale=1)
	{
		this.timeScale = timeScale;
		string text = JsonUtils.GetString(json, "type", string.Empty);
		if (text == "money")
		{
			MoneyAnimation(JsonUtils.GetLong(json, "value", 0L), startPoint);
			return;
		}
		// A missing or empty type counts as a picture reward, with picId defaulting to 0.
		if (text == "pic" || string.IsNullOrEmpty(text))
		{
			ExchangePropAnimation(JsonUtils.GetInt(json, "picId", 0), startPoint);
			return;
		}
		// Any other type string is treated as a user-property key with an integer amount.
		UserPropAnimation(text, JsonUtils.GetInt(json, "value", 0), startPoint);
	}

	private void MoneyAnimation(long money, Vector2 startPoint)
	{
		// The money is credited at once; the animation below is only visual.
		Global.userData.Money.Value += money;
		AudioPlayer.Play("AngryBirdRewardMoney.mp3");
		GameObject go = UnityEngine.Object.Instantiate<GameObject>(moneyPrefab);
		go.transform.SetParent(base.transform, false);
		RectTransform effect = go.transform.Find("Effect") as RectTransform;
		effect.anchoredPosition = startPoint;
		Text text = go.transform.Find("Text").GetComponent<Text>();
		text.text = "+" + Utils.FormatMoneyString(money.ToString());
		text.rectTransform.localScale = Vector3.zero;
		// The label pops to 0.6 scale after a 1.5 s delay, holds, then fades after a further 2.5
		// s, so the object lives about 4.5 s of tween time (2.25 s at timeScale 2).
		DOTween.Sequence().SetTimeScale(timeScale).Append(text.rectTransform.DOScale(0.6f, 0.25f).SetDelay(1.5f).SetEase(Ease.OutSine))
			.Append(text.DOFade(0f, 0.25f).SetDelay(2.5f).SetEase(Ease.OutSine))
			.OnComplete(delegate
			{
				UnityEngine.Object.Destroy(go);
			});
	}

	private void UserPropAnimation(string type, int value, Vector2 startPoint)
	{
		AudioPlayer.Play("AngryBirdRewardUserProp.mp3");
		JsonData jsonData = new JsonData();
		jsonData.SetJsonType(JsonType.Object);
		jsonData[type] = value;
		// The reward is applied through RewardMgr as a one-key object such as {type: value}.
		MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForIncrement(jsonData).ModifyDirectly();
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(userPropPrefab);
		RectTransform userProp = gameObject.transform as RectTransform;
		userProp.SetParent(base.transform, false);
		userProp.anchoredPosition = startPoint;
		userProp.localScale = Vector3.one * 0.2f;
		CanvasGroup canvasGroup = gameObject.GetComponent<CanvasGroup>();
		canvasGroup.alpha = 0f;
		canvasGroup.DOFade(1f, 0.1f);
		Image image = userProp.Find("Icon").GetComponent<Image>();
		image.sprite = Global.userData.GetUserPropertyData(type).IconSprite;
		image.SetNativeSize();
		Image image2 = userProp.Find("Flash").GetComponent<Image>();
		image2.rectTransform.DORotate(Vector3.forward * 360f, 4f, RotateMode.FastBeyond360).SetLoops(-1);
		Text text = userProp.Find("Text").GetComponent<Text>();
		// The "tili" property shows its amount in the dedicated energy font.
		if (type == "tili")
		{
			text.font = energyFont;
		}
		text.text = "x" + value;
		text.transform.localScale = GetUserPropTextScale(value);
		// This scale sequence (0.2 to 0.6 to 1 over 0.8 s) runs alongside the position sequence
		// below, which hops 240 up and back, jumps for 3 s, fades and then destroys the object.
		DOTween.Sequence().SetTimeScale(timeScale).Append(userProp.DOScale(0.6f, 0.4f))
			.Append(userProp.DOScale(1f, 0.4f));
		DOTween.Sequence().SetTimeScale(timeScale).Append(userProp.DOAnchorPosY(startPoint.y + 240f, 0.4f).SetEase(Ease.OutSine))
			.Append(userProp.DOAnchorPosY(startPoint.y, 0.4f).SetEase(Ease.InSine))
			.Append(userProp.DOLocalJump(startPoint + Vector2.up * 10f, 15f, 1, 3f))
			.Append(canvasGroup.DOFade(0f, 0.2f))
			.OnComplete(delegate
			{
				UnityEngine.Object.Destroy(userProp.gameObject);
			});
	}

	/// <summary>
	/// Larger counts get smaller text so wide numbers fit, e.g. 1500 gives 0.7, 99 gives 0.9, and
	/// zero or negative values also give 0.9.
	/// </summary>
	private Vector3 GetUserPropTextScale(int value)
	{
		float d = 1f;
		if (value >= 10000)
		{
			d = 0.6f;
		}
		else if (value >= 1000)
		{
			d = 0.7f;
		}
		else if (value >= 100)
		{
			d = 0.8f;
		}
		else
		{
			d = 0.9f;
		}
		return d * Vector3.one;
	}

	private void ExchangePropAnimation(int propId, Vector2 startPoint)
	{
		AudioPlayer.Play("AngryBirdRewardUserProp.mp3");
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(exchangePropPrefab);
		RectTransform exchangeProp = gameObject.transform as RectTransform;
		exchangeProp.SetParent(base.transform, false);
		exchangeProp.anchoredPosition = startPoint;
		exchangeProp.localScale = Vector3.one * 0.2f;
		CanvasGroup cg = gameObject.GetComponent<CanvasGroup>();
		cg.alpha = 0f;
		cg.DOFade(1f, 0.1f);
		Image flash = exchangeProp.Find("Flash").GetComponent<Image>();
		flash.rectTransform.DORotate(Vector3.forward * 360f, 4f, RotateMode.FastBeyond360).SetLoops(-1);
		Image propIcon = exchangeProp.Find("Icon").GetComponent<Image>();
		// picId is 1-based; clamping maps 0 or a missing id to the first sprite and any id above
		// the array length to the last.
		propIcon.sprite = exchangeProps[Mathf.Clamp(propId, 1, exchangeProps.Length) - 1];
		propIcon.SetNativeSize();
		// The fixed landing point in anchored coordinates where the prop flies to.
		Vector2 endPoint = new Vector2(207f, -125f);
		// The control point sits half the horizontal distance to the right of the start and 500
		// above it, which makes the arc.
		Vector2 middlePoint = new Vector2(startPoint.x + Mathf.Abs(startPoint.x - endPoint.x) * 0.5f, startPoint.y + 500f);
		// Flight time grows with vertical distance: a start y of -925 gives |800/800| + 0.6 = 1.6
		// s.
		float bezierTime = Mathf.Abs((endPoint.y - startPoint.y) / 800f) + 0.6f;
		DOTween.Sequence().SetTimeScale(timeScale).Append(exchangeProp.DOScale(0.7f, 0.4f))
			.Append(exchangeProp.DOScale(1.2f, 0.4f));
		DOTween.Sequence().SetTimeScale(timeScale).Append(exchangeProp.DOAnchorPosY(startPoint.y + 240f, 0.4f).SetEase(Ease.OutSine))
			.Append(exchangeProp.DOAnchorPosY(startPoint.y, 0.4f).SetEase(Ease.InSine))
			.Append(exchangeProp.DOAnchorPosY(startPoint.y + 20f, 0.6f))
			.Append(exchangeProp.DOAnchorPosY(startPoint.y, 0.6f))
			.OnComplete(delegate
			{
				// Spin and shrink end 0.2 s before the flight, so the prop settles just before it
				// reaches the end point.
				flash.DOFade(0f, 0.2f);
				exchangeProp.DORotate(Vector3.forward * 360f, bezierTime - 0.2f, RotateMode.FastBeyond360);
				exchangeProp.DOScale(1f, bezierTime - 0.2f);
				// WaitForSeconds ignores the tween's own timeScale, so dividing converts tween
				// time to real seconds: 1.6 s at timeScale 2 waits 0.8 s.
				StartCoroutine(CatchProp(propIcon.sprite, bezierTime / timeScale));
				DOSetter<float> setter = delegate(float x)
				{
					// x runs from 0 to 1 and is mapped to a point on the start-middle-end curve.
					exchangeProp.anchoredPosition = Bezier.GetPoint(startPoint, middlePoint, endPoint, x);
				};
				DOTween.To(setter, 0f, 1f, bezierTime).SetTimeScale(timeScale).SetEase(Ease.OutSine)
					.OnComplete(delegate
					{
						UnityEngine.Object.Destroy(exchangeProp.gameObject);
					});
			});
	}

	private IEnumerator CatchProp(Sprite sprite, float delay)
	{
		float CAL_DELAY = 0.5f;
		// Starts the catch animation 0.5 s before the prop is due to arrive.
		yield return new WaitForSeconds(delay - CAL_DELAY);
		entry.state.SetAnimation(0, "jie", false);
		yield return new WaitForEndOfFrame();
		// Builds a region attachment from the caught sprite with the Sprites/Default shader and
		// places it in the entry slot.
		SpriteAttachmentLoader loader = new SpriteAttachmentLoader(sprite, Shader.Find("Sprites/Default"));
		RegionAttachment propIttachment = loader.NewRegionAttachment(null, sprite.name, string.Empty);
		entry.skeleton.FindSlot(entrySlot).Attachment = propIttachment;
		yield return new WaitForSeconds(CAL_DELAY-0.2f);
	}

	/// <summary>
	/// Fires on each completed animation and picks the next one by the current animation name.
	/// </summary>
	void OnEntryPlayComplete(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		if (entry.AnimationName == "jie")
		{
			// Removes the caught sprite before replaying the appear animation.
			entry.skeleton.FindSlot(entrySlot).Attachment = null;
			entry.state.SetAnimation(0, "chuxian", false);
		}
		else if (entry.AnimationName == "chuxian")
        {
			entry.state.SetAnimation(0, "daiji", true);
		}
	}
}
