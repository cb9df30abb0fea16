/*
 * Plays a Spine effect under the UI camera, loaded once by Initialize. Play runs "show" once and
 * then switches to the looping "loop"; Hide hides the effect object and plays "disappear", with
 * 0.1 s blends between these animations.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;

public class CashKingEffect : MonoBehaviour
{
	public static CashKingEffect instance;
	static GameAssetRequest request;

	public SkeletonAnimation skeleton;
	public RoundHeadAttacher attacher;
	public GameObject effect;

	void Awake ()
	{
		// Initializes the skeleton before its state is used for the mixes below.
		skeleton.Initialize(false);
		skeleton.state.Data.SetMix("show", "loop", 0.1f);
		skeleton.state.Data.SetMix("loop", "disappear", 0.1f);
		skeleton.state.Data.SetMix("show", "disappear", 0.1f);
	}

	void OnDestroy ()
	{
		request.Unload();
	}
	
	public static IEnumerator Initialize()
	{
	    if (instance == null)
	    {
	        request = GameAssets.LoadAsync<GameObject>("Steal/CashKingEffect");
	        yield return request;
	    
	        GameObject go = (GameObject)GameObject.Instantiate(request.asset as GameObject);
	        go.transform.SetParent(Global.uiCamera.transform, false);
	        
	        instance = go.GetComponent<CashKingEffect>();
	    }
	}

	void OnAnimationComplete(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		// Removes itself, so only the end of "show" switches to "loop", and the loop's own
		// completions do not.
		skeleton.state.Complete -= OnAnimationComplete;
		skeleton.state.SetAnimation(0, "loop", true);
	}

	public void Play()
	{
		effect.SetActive(true);
		skeleton.state.SetAnimation(0, "show", false);
		skeleton.state.Complete += OnAnimationComplete;
	}

	public void Hide()
	{
		effect.SetActive(false);
		// Removes the handler so an unfinished "show" cannot switch to "loop" after "disappear"
		// starts.
		skeleton.state.Complete -= OnAnimationComplete;
		skeleton.state.SetAnimation(0, "disappear", false);
	}
}
