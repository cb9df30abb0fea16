/*
 * Shows the player's fish total on a Text and, when the total changes, counts the shown number
 * toward the new total in steps instead of jumping. Awake caches the Text, the Animator and the
 * daily label's starting color, and subscribes to the map-enter and fish-changed events.
 * OnFishCountChanged picks a step size and Update applies it every third frame until the gap
 * closes. UpdateFishNumPerDay fills the daily label and plays a pop-up tween on a temporary copy
 * of it.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class MapFishCount : MonoBehaviour {

	//=============================================================
	// Member
	//=============================================================

	const int maxFrameCount = 25;
	
	Text text_fishCount;
	public Text text_fishNumPerDay;
	Color fishNumPerDayColor;
	Animator animator;

	/// <summary>
	/// Starts at -9999 so the setter's equality check lets the first real total through and writes
	/// the label.
	/// </summary>
	long mFishCount = -9999;
	/// <summary>
	/// Amount added to the shown count per step; zero means no count-up is running.
	/// </summary>
	long delta;

	//=============================================================
	// Getter && Setter
	//=============================================================
	//金钱数
	public long fishCount
	{
		get{
			return mFishCount;
		}set{
			// Equal values return early, so the label is reformatted only when the shown number
			// changes.
			if(mFishCount == value)
				return;

			mFishCount = value;
			text_fishCount.text = Utils.Format("{0:#,##0}", new object[]{ mFishCount });
		}
	}

	//=============================================================
	// Method
	//=============================================================

	void Awake()
	{
		text_fishCount = GetComponent<Text>();
		animator = GetComponent<Animator>();
		fishNumPerDayColor = text_fishNumPerDay.color;
		EventCenter.AddListener("MapEnter", OnMapEnter);
		EventCenter.AddListener(EventNames.FishChanged.ToString(), OnFishCountChanged);
	}
	
	void Update()
	{
		// Steps run only on frames divisible by 3, so a full count-up of maxFrameCount steps spans
		// about 75 frames.
		if(delta != 0 && Time.frameCount % 3 == 0)
		{
			// Once the remaining gap is no larger than one step, the count snaps to the real
			// total. For example, shown 100, target 1100 and delta 40 give 1060 after 24 steps,
			// and the 25th step snaps to 1100.
			if (Mathf.Abs(fishCount - Global.userData.Fish.Value) <= Mathf.Abs(delta))
			{
				delta = 0;

				animator.enabled = false;
				fishCount = Global.userData.Fish.Value;
			}
			else
			{
				fishCount += delta;
			}
		}
	}

	void OnEnable()
	{
		// A count-up in progress is dropped and the label jumps to the current total whenever the
		// object is re-enabled.
		delta = 0;
		animator.enabled = false;
		fishCount = Global.userData.Fish.Value;
	}

	void OnDestroy()
	{
		EventCenter.RemoveListener("MapEnter", OnMapEnter);
		EventCenter.RemoveListener(EventNames.FishChanged.ToString(), OnFishCountChanged);
	}

	void OnMapEnter(object args)
	{
		UpdateFishNumPerDay();
		animator.enabled = false;
		fishCount = Global.userData.Fish.Value;
	}

	void OnFishCountChanged(object args)
	{
		// Inactive objects skip the count-up; OnEnable syncs the label when they are shown again.
		if (gameObject.activeInHierarchy == false) return;

		// Integer division: going from 100 to 1100 gives 40 per step. A change smaller than 25
		// gives 0 and is applied at once below. A falling total gives a negative step, so the
		// count runs down.
		delta = (Global.userData.Fish.Value - fishCount) / maxFrameCount;

		if(delta==0)
		{
			animator.enabled = false;
			fishCount = Global.userData.Fish.Value;
		}
		else
			animator.enabled = true;
	}

	public void UpdateFishNumPerDay()
	{
		int fishNumPerDay = 0;
		// Only islands above level 0 add to the daily total, each adding the reward of the ship at
		// index level minus 1.
		foreach(var note in MapManager.Instance.mapModel.IslandInfos)
		{
			if(note.CurrentlLevel>0)
				fishNumPerDay += note.Ships[note.CurrentlLevel-1].Reward;
		}
		string fishCount = string.Format(Language.GetText("Map.DailyCollectFishForm"), Utils.FormatNum(fishNumPerDay));

		text_fishNumPerDay.text = fishCount;

		//弹窗特效
		GameObject tempObj = Instantiate(text_fishNumPerDay.gameObject) as GameObject;
		// The copy is parented to the real label and placed on it, and the real label is hidden by
		// zero alpha while the copy animates.
		tempObj.transform.SetParent(text_fishNumPerDay.transform, true);
		tempObj.transform.position = text_fishNumPerDay.transform.position;
		tempObj.transform.localScale = Vector3.one;

		Text tempText = tempObj.GetComponent<Text>();
		var tempColor = fishNumPerDayColor;
		tempText.color = tempColor;

		Color color = tempColor;
		color.a = 0;
		text_fishNumPerDay.color = color;

		// After 0.9 s of growing to 1.6x, the real label's color comes back and the copy keeps
		// growing to 2x over 0.5 s.
		HOTween.To(tempObj.transform,0.9f,new TweenParms().Prop("localScale",Vector3.one*1.6f).OnComplete(()=>{
			text_fishNumPerDay.color = tempColor;
			HOTween.To(tempObj.transform,0.5f,new TweenParms().Prop("localScale",Vector3.one*2).Ease(EaseType.EaseOutCubic));
		}));

		// The fade waits the same 0.9 s and lasts 0.5 s, matching the second scale tween, and then
		// destroys the copy.
		HOTween.To(tempText,0.5f,new TweenParms().Prop("color",color).Delay(0.9f).Ease(EaseType.EaseOutQuad).OnComplete(()=>{
			Destroy(tempObj);
		}));
	}
}
