using UnityEngine;
using System.Collections;
/// <summary>
/// UI enter animation play script
/// </summary>
public class UIEnterEffect : MonoBehaviour
{
	private const string DOWM="down";
	[SerializeField]
	private GameObject up;
	[SerializeField]
	private GameObject down;
	[SerializeField]
	private GameObject loop;
	[SerializeField]
	private Animator wave;
	/// <summary>
	/// Gets a value indicating whether this instance can hide.
	/// </summary>
	/// <value>
	/// <c>true</c> if this instance can hide; otherwise, <c>false</c>.
	/// </value>
	static bool canHide{
		get{
			// Hiding is allowed only while shown: an instance exists, _showTime is nonzero and it
			// is active.
			return _effect!=null && _effect._showTime!=0 && _effect.gameObject.activeSelf;
		}
	}
	static UIEnterEffect _effect;
	float _showTime;
	static GameAssetRequest _request;

	void Awake(){
		_effect=this;
		DeactiveAll();
		// Set this to pet root transform
		transform.SetParent(Pet.root,true);
	}
	public static Coroutine Show(){
		// If is guiding, flag the delegate
		if(PetGuide.isGuiding)
			PetGuide.uiEnterEffectShow=true;
		return CoroutineProxy.Start(InitializeAndShow());
	}
	/// <summary>
	/// Play the play effect of UI enter
	/// </summary>
	private static IEnumerator InitializeAndShow(){
		Global.locked=true;
		if(_effect==null){
			_request=GameAssets.LoadAsync<GameObject>("Effects/Effect_PetEnterEffect/PetEnterEffect");
			yield return _request;
			// The instantiated copy's Awake assigns _effect, so it is set before the next line
			// runs.
			Object.Instantiate(_request.asset as GameObject);
		}
		// _showTime marks the start so a later hide can wait for the intro to finish; zero means
		// not showing.
		_effect._showTime=Time.time;
		_effect.gameObject.SetActive(true);
		_effect.wave.gameObject.SetActive(true);
		_effect.up.SetActive(true);
		_effect.loop.SetActive(true);
		// Input stays locked until the enter animation finishes.
		yield return new WaitForSeconds(1.367f);
		Global.locked=false;
	}
	/// <summary>
	/// Manually Hide. Stop playing and no data released
	/// </summary>
	public static void Hide (){
		if(!canHide)
			return;
		CoroutineProxy.Start(_effect.WaitAndHide());
	}
	/// <summary>
	/// Manually hide and destroy. When finished, the game object will be destroyed automaticly.
	/// </summary>
	public static void HideAndDestroy (){
		if(!canHide)
			return;
		CoroutineProxy.Start(_effect.WaitAndHide(true));
	}
	private IEnumerator WaitAndHide(bool autoDestroy=false){
		Global.locked=true;
		// Hide waits until at least 1.7 seconds after Show; e.g. hiding 0.5s after showing waits
		// 1.2s more.
		float left=1.7f-(Time.time-_showTime);
		if(left>0)
			yield return new WaitForSeconds(left);
		wave.SetTrigger(DOWM);
		up.SetActive(false);
		down.SetActive(true);
		loop.SetActive(false);
		// One second lets the down animation play before everything is switched off.
		yield return new WaitForSeconds(1f);
		DeactiveAll();
		_showTime=0;
		Global.locked=false;
		// Only HideAndDestroy releases the loaded asset; plain Hide keeps the instance for reuse.
		if(autoDestroy){
			Destroy(gameObject);
			if(_request!=null)
				_request.Unload();
		}
	}
	void DeactiveAll(){
		wave.gameObject.SetActive(false);
		up.SetActive(false);
		down.SetActive(false);
		loop.SetActive(false);
		gameObject.SetActive(false);
	}
}
