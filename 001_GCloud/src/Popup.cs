/*
 * Animates a UI panel in and out in one of four styles (slide, fade, scale or drop), chosen by its
 * type. The Show and Hide coroutines also keep shared static state: a count of visible popups, a
 * count of popups that hide the main UI, and a flag that makes a Show wait while another popup is
 * hiding. Type defaults are set once, in OnAwake. A popup hidden with autoDestory set goes to a
 * shared PopupDestroyer cache, and a later Show takes it out again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class Popup : MonoBehaviour 
{
	/// <summary>
	/// Set only during the Hide of a popup that is counted (isPopup) and not independent. Every
	/// Show waits on it, so a new popup animates in only after the current one has finished hiding.
	/// </summary>
	private static bool popupHiding = false;
	
	public PopupType type;

	public float     showDuration;
	public float     hideDuration;

	public Vector2   showAnchoredPosition;
	public Vector2   hideAnchoredPosition;
	
	public Vector3   showScale;
	public Vector3   hideScale;

	public float     showAlpha;
	public float     hideAlpha;

	public Ease      showEasy;
	public Ease      hideEasy;

	public string    showAudioName;
	public string    hideAudioName;

	/// <summary>
	/// Drop type only: the resting local position and the parent's height, both captured in
	/// OnAwake.
	/// </summary>
	private Vector3  mLocalPos;
	private float    mHeight;

	private float    mShowPercent;
	private float    mHidePercent;

	public UnityAction OnShow;

	public bool       isPopup     = true;
	public bool       independent = false;

	public bool       autoDestory = true;

	public bool       showMask         = true;
	public bool       showBlackMask    = false;
	public bool       showSecondBlackMask = false;

	public bool       hideMainUI       = true;

	private RectTransform rectTransform;

	private Image mSecondBlackMask;

	private bool mVisibible = false;
	private bool mIsAwaked = false;

	/// <summary>
	/// Progress 0..1 is mapped through the shared Scale curve. For example, 0.5 gives showScale
	/// times the curve's value at 0.5.
	/// </summary>
	public float ScalePercent
	{
		get { return mShowPercent;}
		set 
		{ 
			mShowPercent = value;	
			rectTransform.localScale = showScale * CurveRecord.GetPopupCurve(PopupType.Scale).Evaluate(value);
		}
	}
	
	/// <summary>
	/// Moves the panel up from its rest position by the curve value times the parent height. Only
	/// the Drop type moves; the stored value still changes for other types.
	/// </summary>
	public float DropPercent
	{
		get { return mHidePercent; }
		set
		{
			mHidePercent = value;
			if(type == PopupType.Drop)
				rectTransform.localPosition = mLocalPos + Vector3.up * CurveRecord.GetPopupCurve(PopupType.Drop).Evaluate(value) * mHeight;	
		}
	}

	private void Awake()
	{
		OnAwake();
	}

	/// <summary>
	/// Runs from Awake and also from Show, because Show can run before Awake on an object that is
	/// still inactive. The flag keeps the defaults from being applied twice.
	/// </summary>
	private void OnAwake()
	{
		if (mIsAwaked)
			return;

		mIsAwaked = true;
		
		// Clears any audio names set in the Inspector. Only the Slider, Scale and Drop branches
		// below set them again.
		showAudioName = hideAudioName = string.Empty;
		
		rectTransform = transform as RectTransform; 

		if(type == PopupType.Slider)
		{
			showDuration = 0.23f;
			hideDuration = 0.12f;
			showEasy  = Ease.Linear;
			hideEasy  = Ease.Linear;
			// The current position becomes the shown position, so the panel must be placed where
			// it should rest.
			showAnchoredPosition = rectTransform.anchoredPosition;

			showAudioName = "PanelShow.mp3";
			hideAudioName = "PanelHide.mp3";
		}
		else if(type == PopupType.Fade)
		{
			showAlpha    = 1F;
			hideAlpha    = 0F;
			showDuration = 0.3F;
			hideDuration = 0.3F;
			showEasy     = Ease.OutSine;
			hideEasy     = Ease.OutSine;

			showAudioName = string.Empty;
			hideAudioName = string.Empty;

			// Fade panels start fully transparent, so they stay invisible until the first Show.
			canvasGroup.alpha = 0F;
		}
		else if(type == PopupType.Scale)
		{
			showScale = Vector3.one;
			hideScale = Vector3.one * 0.4F;
			showDuration = 0.45f;
			hideDuration = 0.35F;

			hideEasy = Ease.InBack;

			showAudioName = "PanelShow.mp3";
			hideAudioName = "PanelHide.mp3";
		}
		else if(type == PopupType.Drop)
		{
			showDuration = 0.56f;
			hideDuration = 0.40f;

			showAudioName = "PanelShow.mp3";
			hideAudioName = "PanelHide.mp3";
			hideEasy = Ease.Linear;

			RectTransform parent = transform.parent as RectTransform;
			mHeight = parent.rect.height;
			mLocalPos = rectTransform.localPosition;
			// Drop panels start one parent height above their rest position and drop into place in
			// Show.
			rectTransform.localPosition = mLocalPos + Vector3.up * mHeight;
		}
	}

	private void Start()
	{
		if (type == PopupType.None)
			return;

		// A popup placed in the scene hides itself at start unless Show has already made it
		// visible. Type None is left as it is.
		if (!mVisibible)
			gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		// Only None-type popups are counted on enable and disable.
		if (isPopup && type == PopupType.None)
			++mVisibleCount;
	}

	private void OnDisable()
	{
		if(isPopup && type == PopupType.None)
			--mVisibleCount;
	}

	private bool start = false;
	private float time = 0F;
	private float startTime;
	private float mDelay;
	
	/// <summary>
	/// Drives the Scale animation by hand after AniTransitionDelegate starts it. With showDuration
	/// 0.45 and no delay, 0.225 s after the start gives ScalePercent 0.5. From 0.45 s on, it is
	/// pinned to 1 and the timer stops.
	/// </summary>
	private void Update()
	{
		if (start)
			time = Time.time;
		else 
			time = 0F;

		if (start && time >= startTime + mDelay)
			ScalePercent = ((time - startTime - mDelay) / showDuration);

		if (start && time >= startTime + mDelay + showDuration)
		{
			ScalePercent = 1F;
			start = false;
		}
	}

	private CanvasGroup mCanvasGroup;
	/// <summary>
	/// Finds the CanvasGroup the first time it is used, and adds one if the object has none.
	/// </summary>
	private CanvasGroup canvasGroup
	{
		get 
		{ 
			if (mCanvasGroup == null)
			{
				mCanvasGroup = GetComponent<CanvasGroup>();
				if (mCanvasGroup == null)
				{
					mCanvasGroup = gameObject.AddComponent<CanvasGroup>();
				}
			} 
			return mCanvasGroup; 
		}
	}

	private void AniTransitionDelegate(float delay = 0F)
	{
		mDelay = delay;
		start = true;
		startTime = Time.time;
	}

	public IEnumerator Show()
	{
		// The default mask alpha is 122/255, about 0.48.
		yield return Show(122F / 255F);
	}

	public IEnumerator Show(float maskAlpha)
	{
		if (!mVisibible)
		{
			// Moves the panel to the last sibling so it draws above the other panels under the
			// same parent.
			transform.SetAsLastSibling();
			// Takes the popup out of the destruction cache so a cached popup can be reused without
			// being destroyed.
			destroyer.Remove(this);
			
			OnAwake();

			mVisibible = true;
		
			// Input stays blocked until the show animation ends.
			Global.interactable = false;

			if(isPopup)
				++mVisibleCount;	
			// The first popup that hides the main UI turns the main UI off (see mainUIHideTimes).
			if(hideMainUI)
				++mainUIHideTimes;
			if(showMask)
				Global.maskActive = true;

			gameObject.SetActive(true);
			
			if (popupHiding)
			{
				// Puts the panel in its hidden pose so it doesn't flash in its shown state while
				// it waits.
				OnWaitOtherHide();
			}
		}
		else
			yield break;

		
		// The same wait applies when this popup's own Hide is still running.
		while (popupHiding)
			yield return 0;
		
		if(OnShow != null)
			OnShow();

		if(!string.IsNullOrEmpty(showAudioName))
			AudioPlayer.Play(showAudioName);
		
		Tween aniTween = null;
		switch(type)
		{
			case PopupType.Slider: 
				rectTransform.anchoredPosition = hideAnchoredPosition;	
                float n = 0;
                float sy =  rectTransform.localScale.y;
                // Tweens a 0..1 factor and moves the panel along the straight line from the hidden
                // to the shown anchored position.
                aniTween = DOTween.To(() => n, (x) => n = x, 1, showDuration).SetEase(showEasy).OnUpdate(delegate()
					{
                        rectTransform.anchoredPosition = hideAnchoredPosition + (showAnchoredPosition - hideAnchoredPosition) * n;
                });
            	break;
			case PopupType.Fade: 
			    canvasGroup.alpha = hideAlpha; 
			    aniTween = canvasGroup.DOFade(showAlpha, showDuration).SetEase(showEasy); break;
			case PopupType.Scale: 
				ScalePercent = 0F;
				// The Scale type is animated by Update, not by a tween, so aniTween stays null
				// here.
				AniTransitionDelegate();	
			break;
			
			case PopupType.Drop: 
				DropPercent = 1F;
				aniTween = DOTween.To(()=> DropPercent, (x)=>DropPercent = x, 0F, showDuration).SetEase(hideEasy);
			break;

		}

		if (showBlackMask)
			BlackMask.Active(true);
		
		if(showSecondBlackMask)
			ShowSecondBlackMask(maskAlpha);

		// When aniTween is null (Scale), input comes back at once, while the scale animation is
		// still running.
		while (aniTween != null && aniTween.IsPlaying()) //等待动画结束
			yield return 0;
		
		Global.interactable = true;
	}

	public IEnumerator Hide()
	{
		if (mVisibible)
		{
			mVisibible = false;
			
			Global.interactable = false;

			// Makes every other Show wait until this hide is done.
			if(!independent && isPopup)
				popupHiding = true;
			
			if(showBlackMask)
			{
				if(type == PopupType.Scale) //从Scale弹出时帮定了黑幕的显示隐藏 避免连续播放Scale带来的问题
					BlackMask.ActiveImmediately(false); 
				else
					BlackMask.Active(false);
			}

            if(showSecondBlackMask)
                HideSecondBlackMask();

            if (!string.IsNullOrEmpty(hideAudioName))
				AudioPlayer.Play(hideAudioName);
		}
		else
			yield break;

		Tween aniTween = null;
		switch(type)
		{
			case PopupType.Slider: 
                SliderPanel panel = GetComponentInChildren<SliderPanel>(); //有模拟换场景的SliderPanel
                // Waits 0.33 s first when the child panel is already hidden.
                if(panel != null && !panel.visible)
                    yield return new WaitForSeconds(0.33f);

				aniTween = rectTransform.DOAnchorPos(hideAnchoredPosition, hideDuration).SetEase(hideEasy); break;
			case PopupType.Fade: 
			    aniTween = canvasGroup.DOFade(0, hideDuration).SetEase(hideEasy); break;
			case PopupType.Scale: 
			    break;
			case PopupType.Drop: 
				// Jumps to this fraction of the parent height, then tweens up to one full height.
				DropPercent = 0.3592F;
				aniTween = DOTween.To(()=> DropPercent, (x)=>DropPercent = x, 1F, hideDuration).SetEase(hideEasy);
			break;
		}

		while (aniTween != null && aniTween.IsPlaying()) //等待动画结束
			yield return 0;
		
		if(showMask)
			Global.maskActive = false;

		if(!independent && isPopup)
			popupHiding = false;

		Global.interactable = true;

		if(isPopup)
			--mVisibleCount;
		if(hideMainUI)
			--mainUIHideTimes;

		// Show may have run again during the wait. In that case mVisibible is true again, and the
		// popup is neither deactivated nor cached.
		if(!mVisibible)
			gameObject.SetActive(false);

		// The cache records the current time. PopupDestroyer destroys the popup later unless Show
		// or PreventDestroy takes it out first.
		if(autoDestory && !mVisibible)
			destroyer.Add(this);
	}


	public void PreventDestroy()
	{
		destroyer.Remove(this);
	}

	void OnWaitOtherHide()
	{
		switch(type)
		{
			case PopupType.Slider: 
				rectTransform.anchoredPosition = hideAnchoredPosition;
				break;
			case PopupType.Fade: 
			    canvasGroup.alpha = 0F;
				break;
			case PopupType.Scale: 
				rectTransform.localScale = Vector3.zero;
				break;
			case PopupType.Drop: 
				break;
		}
	}

	private void ShowSecondBlackMask(float alpha)
	{
		if (transform.parent == null)
		{
			Debug.LogError("parent == null:" + transform.name);
			return;
		}

		int index = transform.GetSiblingIndex();

		GameObject obj = GameObject.Instantiate(Global.assets.secondBlackMask);
		mSecondBlackMask = obj.GetComponent<Image>();
		mSecondBlackMask.transform.SetParent(transform.parent);
		// Inserting at the popup's own index pushes the popup up by one, so the mask sits directly
		// behind it.
		mSecondBlackMask.transform.SetSiblingIndex(index);
		mSecondBlackMask.transform.localScale = Vector3.one;
		mSecondBlackMask.transform.localPosition = Vector3.zero;
		// The mask is sized to the parent's rect, so it covers the whole parent area.
		mSecondBlackMask.GetComponent<RectTransform>().sizeDelta = (transform.parent as RectTransform).rect.size;

		mSecondBlackMask.DOFade(alpha, 0.4f);
	}

	private void HideSecondBlackMask()
	{
		if (transform.parent == null)
		{
			Debug.LogError("parent == null:" + transform.name);
			return;
		}
		
		// Stops any fade still running on the mask before it fades out; the mask is destroyed when
		// the fade completes.
		DOTween.Kill(mSecondBlackMask);
		mSecondBlackMask.DOFade(0, 0.4f).OnComplete( delegate() { Destroy(mSecondBlackMask.gameObject); });
	}

	public bool visible { get { return mVisibible; } }

	#region 静态计数
	private static int mVisibleCount = 0;
	private static int mMainUIHideTimes = 0;
	/// <summary>
	/// Clears the counters and the hiding flag without turning the main UI back on.
	/// </summary>
	public static void Reset()
	{
		popupHiding = false;
		mVisibleCount = 0;
		mMainUIHideTimes = 0;
	}
	/// <summary>
	/// Also true while a counted popup is still hiding, even when none is counted as visible.
	/// </summary>
	public static bool popupActive { get { return mVisibleCount > 0 || popupHiding; } }
	public static bool popupVisible { get {return mVisibleCount > 0;} }
	
	static int mainUIHideTimes
	{
		get { return mMainUIHideTimes; }
		set 
		{ 
			// Acts only on the transitions 0→1 and 1→0, so nested popups turn the main UI off once
			// and on once.
			if(value == 1 && mMainUIHideTimes == 0)
				UIMainContext.Instance.SetActive(false, UIMainActiveChannel.Popup);
			else if(mMainUIHideTimes == 1 && value == 0)
				UIMainContext.Instance.SetActive(true, UIMainActiveChannel.Popup);
			mMainUIHideTimes = value;
		}
	}
	
	#endregion 

	#region 释放
	
	private static PopupDestroyer mDestroyer;
	
	/// <summary>
	/// Created on first use and kept across scene loads by DontDestroyOnLoad.
	/// </summary>
	private static PopupDestroyer destroyer
	{
		get 
		{
			if(mDestroyer == null)
			{
				GameObject obj = new GameObject("PopupDestroyer");
				DontDestroyOnLoad(obj);
				mDestroyer = obj.AddComponent<PopupDestroyer>();
			}
			
			return mDestroyer;
		}
	}

	#endregion 
}
