/*
 * Builds up a collectable fish count on a fixed one-second tick. StartCalculation loops while
 * Working is true, and each pass calls Calculation, which counts recoverTime down and adds fish
 * whenever it runs out, then refreshes the map's count text. Setting fishCollect shows or hides
 * the collect UI against MinCollectCount4Map. Clearing Working stops whatever coroutine is stored
 * in CalculationCoroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CollectFishController : MonoBehaviour{
	private int mFishCount; public int fishCount { get{ return mFishCount; } set { mFishCount = value; } }
	private int mFishCollect; public int fishCollect { get{ return mFishCollect; } set { mFishCollect = value;
			if(mFishCollect < MinCollectCount4Map)
				Collect_UIShow(false);
			else
				Collect_UIShow(true);
		} }

	private float mIndicatorTime; public float indicatorTime { get{ return mIndicatorTime; } set { mIndicatorTime = value; } }
	private float mRecoverTime; public float recoverTime { get{ return mRecoverTime; } set { mRecoverTime = value; } }
	private Text fishCountText { get{
			if(MapManager.Instance.uiMap == null)
				return null;
			return MapManager.Instance.uiMap.fishCollectCount; } }
	private bool mWorking; public bool Working { get { return mWorking; } set { if(!value) CoroutineProxy.Stop(CalculationCoroutine); mWorking = value; }  }

	public int MinCollectCount4Map = 1;

	public bool Collecting;
	private float time = 1;
	public Coroutine CalculationCoroutine;
	void Awake()
	{
	}

	public IEnumerator StartCalculation()
	{
		if(Working)
			yield break;
		Working = true;
		while(Working){
			Calculation();
			yield return new WaitForSeconds(time);
		}
		yield break;
	}

	/// <summary>
	/// The local time is what recoverTime would become after this tick; a zero or negative value
	/// means at least one fish is ready.
	/// </summary>
	void Calculation(){
		var time = mRecoverTime - this.time;
		if(time > 0)
			mRecoverTime -= this.time;
		else if(time <= 0){
			if(time > -this.time)
				mRecoverTime = mIndicatorTime + time;
			else if(time <= -this.time) {
				// If recoverTime was well overdue, whole extra intervals are credited. For
				// example, with indicatorTime 5 and recoverTime -12, time is -13 and cnt is 2, so
				// recoverTime becomes 2 and fishCollect rises by 3.
				var cnt = (int)(- time / mIndicatorTime);
				fishCollect += cnt;
				mRecoverTime = time + (cnt+1) * mIndicatorTime;
			}
			fishCollect ++;
		}
		FishCountTextViewUpdate();
	}

	public void FishCountTextViewUpdate()
	{
		if(fishCountText != null) {
			fishCountText.text = Utils.FormatNum(fishCollect);
		}
	}

	public void Collect_UIShow(bool Show)
	{
        if(MapManager.Instance.uiMap == null)
            return;
        MapManager.Instance.uiMap.SetCollectFishStatus (Show);
	}

	public bool CanCollect()
	{
		return mFishCollect >= MinCollectCount4Map;
	}
}
