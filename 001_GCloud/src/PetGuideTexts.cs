/*
 * Runs an in-game tutorial for pets and for the puzzle feature. PetGuideTexts shows one child
 * panel at a time with a shared dialog, then hides or fades it out. PuzzleGuideData is a lazily
 * created singleton that tracks acquired pieces; once at least three are counted and the camera is
 * in Play, it asks the server whether to guide, and a positive reply calls PuzzleGuide.StartGuide.
 * PuzzleGuide loads its prefab asynchronously, waits for the camera and its GameTask condition,
 * then walks five steps of masks, click hints and timed texts, locking camera and swipe until it
 * destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class PetGuideTexts : MonoBehaviour {
	public GameObject rewardPet;
	public GameObject getNewPet;
	public GameObject skillInfo;
	public GameObject toUIPet;
	public GameObject introMana;
	public GameObject feed;
	public GameObject levelUp;

	public GameObject DiaObj;
	private GuideDialog Dialog;

	public CanvasGroup canvasGroup;
	static public float duration = 0.5f;
	private GameObject currentObj;

	void Awake(){
		canvasGroup.alpha = 0;
		HideAll();
		Dialog = Instantiate(DiaObj).GetComponent<GuideDialog>();
	}

	/// <summary>
	/// Killing tweens on canvasGroup first stops a pending fade from running OnComplete(HideAll)
	/// and hiding the panel shown here.
	/// </summary>
	public void Show(GameObject go, bool animation, float delay = 0, string dialogText = ""){
		DOTween.Kill(canvasGroup);
		HideAll ();
		go.SetActive (true);
		currentObj = go;
		// Parenting the dialog under the shown panel makes it deactivate along with that panel
		// when HideAll runs.
		Dialog.SetParent(go.transform, false);
		Dialog.SetDialogText(dialogText);
		StartCoroutine (Dialog.ShowNoHide (string.Empty, false, 5.5f));
		canvasGroup.alpha = 1;
	}

	/// <summary>
	/// Hiding takes two stages: while a panel is current, a call only hides the dialog and clears
	/// currentObj; panels and alpha stay until the next call. For example, Show(feed) then
	/// Hide(true) hides the dialog, and a second Hide(true) fades over 0.5 s and then deactivates
	/// the children.
	/// </summary>
	public void Hide(bool animation, float delay = 0){
		DOTween.Kill(canvasGroup);
		if (currentObj != null) {
			Dialog.Hide();
			currentObj = null;
		} else {
			if (animation) {
				
                canvasGroup.DOFade(0, duration).SetDelay(delay).OnComplete(HideAll);

			} else {
				canvasGroup.alpha = 0;
				HideAll ();
			}
		}
	}

	/// <summary>
	/// Deactivates every direct child and clears currentObj, so a later Hide takes the fade branch.
	/// </summary>
	private void HideAll(){
		for (int i = 0; i < transform.childCount; i++) {
			var child = transform.GetChild(i);
			child.gameObject.SetActive(false);
		}
		currentObj = null;

	}

} 

public class PuzzleGuideData {
	private PuzzleGuideData() {
		// int.MinValue is negative, so Guided is true and nothing counts or requests until
		// ParseLoginData stores a real total.
		_acquireNum = int.MinValue;
		EventCenter.AddListener ("FlyImage4Piece", OnGetPiece);
		EventCenter.AddListener("Logout", OnLogout);
	}
	~PuzzleGuideData(){
		EventCenter.RemoveListener("FlyImage4Piece", OnGetPiece);
		EventCenter.RemoveListener("Logout", OnLogout);
	}

	private void OnGetPiece(object parms){
		TryRequest ();
	}

	private void OnLogout(object parms){
		// The next Instance access builds a fresh object whose count is int.MinValue again until
		// login data is parsed.
		mInstance = null;
	}

	private static PuzzleGuideData mInstance;
	public static PuzzleGuideData Instance {
		get{ 
			if (mInstance == null) {
				mInstance = new PuzzleGuideData ();
			}
			return mInstance;
		}
	}
		
	public void ParseLoginData(LitJson.JsonData json){
		// A missing "totalNum" falls back to int.MinValue, which reads as already guided.
		_acquireNum = JsonUtils.GetInt (json, "totalNum", int.MinValue);
	}

	private void ParseGuide(LitJson.JsonData json){
		bool guide = JsonUtils.GetInt (json, "picGuide", 0) == 1;
		if (guide) {
			// Setting the trigger makes TryRequest skip every later request on this instance.
			_guideTrigger = true;
			PuzzleGuide.StartGuide ();
		}
	}

	/// <summary>
	/// Pieces are added only while the count is non-negative, e.g. 1 plus 2 gives 3, which meets
	/// StartGuideMinNum.
	/// </summary>
	public void AddAcquirePieces(int count){
		if (Guided)
			return;
		_acquireNum += count;
	}

	public void TryRequest(){
		// _isRequesting blocks a second request while one is still in flight.
		if (GuideEnable && !_guideTrigger && !_isRequesting) {
			CoroutineProxy.Start (RequestGuide());
		}
	}

	private const int StartGuideMinNum = 3;
	private int _acquireNum;
	private bool _guideTrigger;
	private bool _isRequesting;

	private System.Collections.IEnumerator RequestGuide(){
		Global.loadingActive = true;
		_isRequesting = true;
		var operation = HTTP.Submit ("pic/checkGuide/");
		yield return operation;
		_isRequesting = false;
		Global.loadingActive = false;
		LitJson.JsonData json = operation.GetJsonData ();
		// On a failed reply _guideTrigger stays false, so the next piece event can request again.
		bool success = JsonUtils.GetRequestRet (json) == RequestRet.SUCCESS;
		if (success) {
			ParseGuide (json);
		}
	}

	private bool GuideEnable{
		get{
			// With a count of 2 this is false; with 3 and the camera in Play it is true.
			if (!Guided && _acquireNum >= StartGuideMinNum && Global.camera.status == CameraStatus.Play)
				return true;
			return false;
		}
	}

	private bool Guided{
		get{
			return _acquireNum < 0;
		}
	}

}

public class PuzzleGuide : MonoBehaviour {

	public GameObject textGuide;
	public UnityEngine.UI.Text text;
	public GuideClick click;
	public GameObject nextBtn;
	public GuideMask mask;

	/// <summary>
	/// Static so that StartGuide refuses to begin a second run while one is shown.
	/// </summary>
	public static bool IsGuiding = false;
	private bool isCoroutine = false;
	/// <summary>
	/// The setter writes the inverse into Global.locked, and the getter also requires Global.locked
	/// to be false, so a lock set elsewhere blocks clicks.
	/// </summary>
	private bool canClick{
		get{ return mCanClick && !Global.locked; }
		set{ 
			mCanClick = value;
			Global.locked = !value;
		}
	}

    public static PuzzleGuide Instance = null;

	private static GameAssetRequest request;

    public static void StartGuide()
    {
        if (IsGuiding)
            return;
		CoroutineProxy.Start (Init ());
    }

	/// <summary>
	/// The asset request is cached statically, and a new copy is instantiated only when no Instance
	/// exists.
	/// </summary>
	static System.Collections.IEnumerator Init(){
		if(request == null){
			request = GameAssets.LoadAsync<GameObject>( "Guide/PuzzleGuide" );
			yield return request;
		}
        if (Instance == null)
        {
			if (request == null)
				Debug.LogError ("Request is null");
			if (request != null && request.asset == null)
				Debug.LogError ("Asset is null");
			Instance = Instantiate(request.asset as GameObject).GetComponent<PuzzleGuide>();
        }			
	}

	/// <summary>
	/// If the camera is not yet in Play, the guide waits for a "CameraStatus" event and removes
	/// that listener once it fires in Play.
	/// </summary>
	private void Awake(){
		mask.gameObject.SetActive (false);
		if (Global.camera.status == CameraStatus.Play) {
			ShowGuide ();
		} else {
			EventCenter.AddListener ("CameraStatus", OnCameraChange);
		}
	}

	private void OnCameraChange(object parms){
		if (Global.camera.status == CameraStatus.Play) {
			ShowGuide ();
			EventCenter.RemoveListener ("CameraStatus", OnCameraChange);
		}
	}

	private void ShowGuide(){
		// The task is built once, with Show as its action and GuideCondition as its condition, and
		// is reused on later calls.
		_guideTask = _guideTask ?? new GameTask (() => StartCoroutine(Show()), () => GuideCondition ());
		_guideTask.Invoke ();
	}

	private bool GuideCondition(){
		return !Global.busy && Global.camera.status == CameraStatus.Play;
	}

	private System.Collections.IEnumerator Show(){
		IsGuiding = true;
		GuideMgr.Instance.WheelButtonEnabled = false;
		Global.camera.locked = true;
		UIMenu.instance.EnableSwipe (false);
		canClick = false;
		isCoroutine = true;
		// Starting ShowText by name is what lets StopCoroutine("ShowText") end it early.
		StartCoroutine ("ShowText", 1);
		mask.Show (null, true);
		// The loop ends when ShowText finishes after 5 s, or on a click once canClick turns true
		// after 3 s; on a click, the block below tidies up as ShowText would have.
		while (isCoroutine) {
			if (Input.GetMouseButtonDown (0) && canClick) {
				break;
			}
			yield return null;
		}
		if(isCoroutine){
			StopCoroutine("ShowText");
			textGuide.gameObject.SetActive(false);
			nextBtn.gameObject.SetActive(false);
			nextBtn.transform.SetParent(transform, false);
		}
		isCoroutine = false;
		mask.Hide (true);
		// Lets a frame pass, so the mouse-down that ended this step is not read again in the same
		// frame.
		yield return null;

		//Step2
		click.gameObject.SetActive(true);
		mask.Show (new GuideMaskTarget (ActivityCenter.mInstance.SwitchRect, Vector2.one), true);
		click.Show (new GuideClickTarget (ActivityCenter.mInstance.SwitchRect, 1.5f, Vector3.up * 0.4f), 0.5f);
		// Waits until the activity list is visible before moving to the next step.
		yield return WaitForOpenActFolder ();
		mask.Hide (true);

		//Step3
		click.gameObject.SetActive(true);
		mask.Show (new GuideMaskTarget (ActivityCenter.mInstance.GetActButton ("pic"), Vector2.one), true);
		click.Show (new GuideClickTarget (ActivityCenter.mInstance.GetActButton ("pic"), 1.5f, Vector3.up * 0.4f), 0.5f);
		// Waits until the activity center is hidden and the puzzle UI exists.
		yield return WaitForClickBtn ();
		mask.Hide (true);

		//Step4
		GuideMgr.Instance.WheelButtonEnabled = true;
		canClick = false;
		isCoroutine = true;
		StartCoroutine ("ShowText", 2);
		mask.Show (new GuideMaskTarget (UIPuzzle.mInstance.GetFrameRect (), new Vector2(5f,1.7f)), true);
		while (isCoroutine) {
			if (Input.GetMouseButtonDown (0) && canClick) {
				break;
			}
			yield return null;
		}
		if(isCoroutine){
			StopCoroutine("ShowText");
			textGuide.gameObject.SetActive(false);
			nextBtn.gameObject.SetActive(false);
			nextBtn.transform.SetParent(transform, false);
		}
		isCoroutine = false;
		mask.Hide (true);
		yield return null;

		//Step5
		mask.Show (new GuideMaskTarget (UIPuzzle.mInstance.bottomList.transform.parent as RectTransform, new Vector2(5f,2f)), true);
		// Runs in parallel with the text: after 1 s it slides the puzzle.
		StartCoroutine (PlayPuzzleEffect ());
		canClick = false;
		isCoroutine = true;
		StartCoroutine ("ShowText", 3);
		while (isCoroutine) {
			if (Input.GetMouseButtonDown (0) && canClick) {
				break;
			}
			yield return null;
		}
		if(isCoroutine){
			StopCoroutine("ShowText");
			textGuide.gameObject.SetActive(false);
			nextBtn.gameObject.SetActive(false);
			nextBtn.transform.SetParent(transform, false);
		}
		isCoroutine = false;
		mask.Hide (true);
		yield return null;

		Global.camera.locked = false;
		UIMenu.instance.EnableSwipe (true);
		IsGuiding = false;

		// Destroying the guide runs OnDestroy, which resets the statics and completes the task.
		Destroy(gameObject);
	}

	private System.Collections.IEnumerator PlayPuzzleEffect(){
		yield return new WaitForSeconds (1f);
		UIPuzzle.mInstance.SlidePuzzle ();
		yield return new WaitForSeconds (2f);
	}

	private System.Collections.IEnumerator WaitForOpenActFolder(){
		while (true) {
			if (ActivityCenter.mInstance.VisibleOfActList) {
				click.Hide ();
				break;
			}
			yield return null;
		}
	}

	private System.Collections.IEnumerator WaitForClickBtn(){
		while (true) {
			if (!ActivityCenter.mInstance.Visible && UIPuzzle.mInstance != null) {
				click.Hide ();
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Timeline: the text is shown, after 3 s the next button appears and clicks are allowed, and
	/// after 2 more seconds everything hides and isCoroutine is set to false. Step 1 keeps the
	/// panel's current position.
	/// </summary>
	private System.Collections.IEnumerator ShowText(int step){
		text.text = Language.GetText ("Guide.PuzzleGuide.step" + step.ToString ());
		RectTransform rtrans = textGuide.GetComponent<RectTransform> ();
		if (step == 2) {
			rtrans.anchoredPosition = new Vector2 (0, -355);
		}
		if (step == 3) {
			rtrans.anchoredPosition = new Vector2 (0, 0);
		}
		textGuide.gameObject.SetActive (true);
		yield return new WaitForSeconds (3f);
		nextBtn.transform.SetParent (textGuide.transform, false);
		nextBtn.gameObject.SetActive (true);
		canClick = true;
		yield return new WaitForSeconds (2f);
		textGuide.gameObject.SetActive (false);
		nextBtn.transform.SetParent (transform, false);
		nextBtn.gameObject.SetActive (false);
		isCoroutine = false;
	}

	private void PlayAudio(string audioName){
		GuideAudioPlayer.Instance.PlayAudio (audioName);
	}

	/// <summary>
	/// Clearing Instance and request lets a later StartGuide load and show the guide again.
	/// </summary>
	private void OnDestroy(){
		IsGuiding = false;
		Instance = null;
		request.Unload ();
		request = null;
		_guideTask.Complete ();
	}

	GameTask _guideTask;
	bool mCanClick;
}
