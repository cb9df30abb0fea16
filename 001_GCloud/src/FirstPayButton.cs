/*
 * Shows the first-purchase shortcut button in the main UI's left panel and opens the first-pay
 * window when it is clicked. Show loads the prefab once through Initialize, sets its icon and
 * makes it visible. The visible property then drives a repeating reward animation and a
 * remaining-time label taken from the model's time. The left-menu event toggles visibility, and
 * Hide stops the animation loop and destroys the button.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FirstPayButton : MonoBehaviour
{
	// Singleton
	static FirstPayButton mInstance;
	public static FirstPayButton Instance;
	// Resources Loader
	static GameAssetRequest request;

	// UI
	public Text remainTime;
	DataCDTime dataCDTime;
	public Animator animator;
	public GameObject red;
	public Image img;
	bool isShowContainer = true;
	int remainTimeCD;

	void Awake()
	{
		UILeftPanel.SetPayParent(transform);
	    red.gameObject.SetActive(true);
		EventCenter.AddListener("MainUILeftMenuShow",OnLeftMenuShow);
	}

	void OnLeftMenuShow(object obj)
	{
		visible = (bool)obj;
	}

	public void OnClick()
	{
		// Clicks are ignored while the game is busy, outside play or island camera mode, or when
		// activities are hidden, and the window opens only if the model still says it should show.
		if (Global.busy || !Global.camera.isPlayOrIsland || !Global.activityVisible)
		{
			return;
		}
		if (UIFirstPay.model.needShow)
		{
			CoroutineProxy.Start(UIFirstPay.Show(ShopType.None, true));
		}
	}

	void SetImgAndContent(Sprite sp)
	{
		if (sp != null)
		{
			img.sprite = sp;
			img.SetNativeSize();
		}	
	}

    public static void Show()
    {
		CoroutineProxy.Start(ShowCoroutine());
    }

	public static void SetRed(bool isShow)
	{
		if(mInstance != null)
		{
			mInstance.red.gameObject.SetActive(isShow);
		}
	}

    public static void Hide()
    {
		// The reward loop runs on CoroutineProxy rather than on this object, so it is stopped
		// explicitly before the object is destroyed.
		if(mInstance == null) return;
		CoroutineProxy.Stop(mInstance.CanRewardCoroutine);
		Destroy(mInstance.gameObject);
    }

    static IEnumerator ShowCoroutine()
    {
		yield return Initialize();
		mInstance.SetImgAndContent(Global.assets.activeIcon.GetSprite("firstPay"));
		mInstance.visible = true;
	}

    public static IEnumerator Initialize()
    {
        Global.locked = true;
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Common/ActCenter/FirstPayButton");
            yield return request;
            var go = Instantiate(request.asset as GameObject);
            mInstance = go.GetComponent<FirstPayButton>();
        }
        Global.locked = false;
    }

	Coroutine CanRewardCoroutine;

	bool mVisible = false;
	bool visible
	{
		get
		{
			return mVisible;
		}
		set
		{
			if(mInstance == null) return;
			if(mVisible == value && mInstance) return;
			mVisible = value;
			animator.enabled = mVisible;
			isShowContainer = true;
			if (mVisible && isShowContainer)
			{
				CoroutineProxy.Stop(mInstance.CanRewardCoroutine);
				animator.SetTrigger("reward");
				CanRewardCoroutine = CoroutineProxy.Start(ShowReward());
			}
			// After the main UI tween time, OnTweenComplete clears isShowContainer if the button
			// was hidden meanwhile, which ends the ShowReward loop on its next pass.
			Invoke("OnTweenComplete",Config.MainUITweenDuration);

			SetData();

		}
	}
	
	IEnumerator ShowReward()
	{
		// Each pass pauses the animator one second after a trigger, re-enables it a second later
		// and fires "reward" again, repeating every two seconds while isShowContainer holds.
		yield return new WaitForSeconds(1f);
		animator.enabled = false;
		yield return new WaitForSeconds(1f);
		animator.enabled = true;
		animator.SetTrigger("reward");
		if(isShowContainer)
		{
			CanRewardCoroutine = CoroutineProxy.Start(ShowReward());
		}
	}
	void OnTweenComplete()
	{
		if(mVisible == false)
		{
			isShowContainer = false;
		}
	}

	public void SetData()
	{
		dataCDTime = new DataCDTime();
		dataCDTime.RemainTime = UIFirstPay.model.time;
		CoroutineProxy.Start(CDTime());
	}

	/// <summary>
    /// 1s倒计时间
    /// </summary>
	IEnumerator CDTime()
	{
		yield return new WaitForSeconds(1);
		remainTimeCD = dataCDTime.RemainTime;
		// While the stored value is positive it is shown as hours, minutes and seconds and checked
		// again a second later; otherwise the label is hidden.
		if (remainTimeCD > 0)
		{
			remainTime.text = Utils.SecondToHMS(remainTimeCD);
			StartCoroutine(CDTime());
		}
		else
		{
			remainTime.gameObject.SetActive(false);
		}
	}

	void OnDestroy()
	{
		EventCenter.RemoveListener("MainUILeftMenuShow",OnLeftMenuShow);
		request.Unload();
	}
}
