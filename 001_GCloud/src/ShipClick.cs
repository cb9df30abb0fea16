/*
 * Handles taps on the island map: on mouse release it raycasts into the "Map Raycast" layer and,
 * depending on whether the hit collider is named Chuan, Root or Lock, pans the map to that island
 * and then opens the ship upgrade panel, toggles the island description, or only moves there.
 * ClickUIFinish and mapModel.canMove are switched off while a move coroutine runs, and most paths
 * switch them back on when done. Start loads the ShipLevelUp prefab asynchronously, so
 * mShipLevelUp stays null until that load finishes. OnSlide runs every frame and closes the panel
 * or island view once the map rotation drifts away from the current island.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class ShipClick : MonoBehaviour {
	/// <summary>
	/// Static, so every instance shares one load request, and OnDestroy unloads it.
	/// </summary>
	static GameAssetRequest request = null;
	Map mMap;
	[HideInInspector]
	public ShipLevelUp mShipLevelUp;
	GameObject fishUIPrefab;
	GameObject mCurrentFishUI;
	Vector3 clickPosition ;
	float distance = 1.6f;
	int islandNO ;
	private float maxClickwucha;
	private float maxShowUIWuCha;
	public bool ClickUIFinish = true;

enum ClickTarget
{
	Chuan,
	Root,
	Lock
}
	void Awake () {
		mMap = MapManager.Instance.map;

	}
	IEnumerator Start () {

		// Tap tolerance is the larger screen side divided by 200; at 1920x1080 that gives 9.6
		// pixels.
		maxClickwucha = ( ScreenAdaptive.GetResolution ().x > ScreenAdaptive.GetResolution ().y ? ScreenAdaptive.GetResolution ().x : ScreenAdaptive.GetResolution ().y)/200f;
		// Angle tolerance is the rotation of island 0 divided by 20.
		maxShowUIWuCha = mMap.mMapModel.GetRotation4IslandNO (0) / 20f;
		if( mCurrentFishUI == null ){
			yield return InitFishiUI ();
		}

	}

	void OnDestroy()
	{
		if (request != null) {
			request.Unload ();
		}
		Destroy (mCurrentFishUI);
		if (mCurrentFishUI != null) {
			Destroy (mCurrentFishUI);
		}
	}

	void Update () {
		if (MapManager.Instance.map.IsOverViewIsland () || MapManager.Instance.map.IsFindNewIsland)
			return;

		// A new tap is taken only when nothing is busy or buying and the previous tap's coroutine
		// has finished.
		if( Input.GetMouseButtonUp (0) && !Global.busy && !ShipLevelUp.isBuying && ClickUIFinish && MapShipGuide.canRaycast && !MapManager.Instance.map.IsOverViewIsland()){
			Ray ray = Global.camera.cameraComponent.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			bool isHit = Physics.Raycast (ray, out hit , distance , LayerMask.GetMask("Map Raycast"));
			if( isHit ){
				ClickLogic(hit);
			}else {
				// A tap that misses the map and is not over UI hides the map UI.
				if(!EventSystem.current.IsPointerOverGameObject()){
					MapManager.Instance.uiMap.HideUI();
				}
			}
		}

		// Stored after the release check, so ClickLogic compares the release position with the
		// press from an earlier frame.
		if (Input.GetMouseButtonDown (0)) {
			clickPosition = Input.mousePosition;
		}

		OnSlide ();

	}

	void OnSlide(){
		// Closes the panel when the map has turned more than maxShowUIWuCha away from the current
		// island, or when the map UI is hidden.
		if ((mShipLevelUp != null && mShipLevelUp.Status() && mMap != null && Mathf.Abs (mMap.mMapModel.GetRotation4CurrentIslandNO () - mMap.mMapModel.Rotation) > maxShowUIWuCha )
			|| (mShipLevelUp != null && !MapManager.Instance.uiMap.UIVisible && mShipLevelUp.Status())) {
			mShipLevelUp.Status (false);
		}
		if ((MapManager.Instance.uiMap.ViewIsland && mMap != null && Mathf.Abs (mMap.mMapModel.GetRotation4CurrentIslandNO () - mMap.mMapModel.Rotation) > maxShowUIWuCha )
			|| (MapManager.Instance.uiMap.ViewIsland &&  !MapManager.Instance.uiMap.UIVisible)) {
			MapManager.Instance.uiMap.ViewIsland = false;
		}
	}

	void ClickLogic(RaycastHit hit){
		// Treats the gesture as a drag and ignores it if the pointer moved more than
		// maxClickwucha; for example, 15 pixels is more than 9.6.
		if ((Vector3.Distance (clickPosition, Input.mousePosition) > maxClickwucha )
			|| ShipLevelUp.isHiding
			|| Global.locked
			|| ! MapManager.Instance.uiMap.UIVisible

		){
			return;
		}
		AudioPlayer.Play("IslandButtonShow.mp3");
		if(hit.collider.name.Contains("Chuan")){
			// Tapping a ship while its panel is open goes back to the map instead of reopening the
			// panel.
			if (!mShipLevelUp.Status()) {
				MapManager.Instance.mapModel.canMove = false;
					ClickUIFinish = false;
				// The island number comes from the name of the collider's great-grandparent, and
				// int.Parse throws if that name is not numeric.
				islandNO = int.Parse(hit.transform.parent.parent.parent.name);
					StartCoroutine(ShowUI( islandNO ,ClickTarget.Chuan));

			}else {
				mShipLevelUp.GoBackToMapByBuy();
			}

		}else if(hit.collider.name == "Root" && ! MapShipGuide.isGuiding){
			islandNO = int.Parse(hit.transform.parent.name);

			// Only islands up to the current IslandId respond.
			if(islandNO <= MapManager.Instance.mapModel.IslandId) {
				MapManager.Instance.mapModel.canMove = false;
					ClickUIFinish = false;
				// Without a ship position there is nothing to show, so the flags are restored at
				// once.
				if (mMap.GetShipPositonByNO (islandNO) != null) {
					StartCoroutine (ShowUI (islandNO, ClickTarget.Root));
				}else {
					ClickUIFinish = true;
					MapManager.Instance.mapModel.canMove = true;
				}
			}
		}else if(hit.collider.name == "Lock" && ! MapShipGuide.isGuiding){
			islandNO = int.Parse(hit.transform.parent.name);
			if(islandNO <= MapManager.Instance.mapModel.totalMap ){
				MapManager.Instance.mapModel.canMove = false;
					ClickUIFinish = false;
				StartCoroutine (MoveToLockIsland(islandNO));
			}
		}
	}
	IEnumerator ShowUI(int islandNO ,ClickTarget clicktarget){

		MapManager.Instance.uiMap.CloseFriendsInfo ();
		yield return mMap.mapOperate.MoveToIsLandSlowly (islandNO , 0f);

		// A ship tapped while the map is locked opens the unlock window instead.
		if (clicktarget == ClickTarget.Chuan && !MonoSingleton<FucUnlockMgr>.Instance.IsActOpen(ActivityName.Fish, true)) {

			MapManager.Instance.mapModel.canMove = true;
			ClickUIFinish = true;
			yield break;
		}

		if (clicktarget == ClickTarget.Chuan) {
			MapManager.Instance.uiMap.ViewIsland = false;
			// IslandInfos is indexed from zero, so island 1 uses entry 0, and the last argument is
			// true when the ship lies left of CenterLine_X.
			yield return mShipLevelUp.initData (MapManager.Instance.mapModel.IslandInfos [islandNO-1] , islandNO, mMap.GetShipPositonByNO (islandNO).position.x < MapModel.CenterLine_X ?true:false);
				// At level 3 the panel is kept closed.
				if( MapManager.Instance.mapModel.IslandInfos[islandNO-1].CurrentlLevel == 3){
				mShipLevelUp.Status (false);
				MapManager.Instance.mapModel.canMove = true;
			}else{
					if (MapManager.Instance.mapshipguide != null && MapManager.Instance.mapshipguide.CanGuide) {
						MapManager.Instance.mapshipguide.CurrentMapShipGuideStatus = MapShipGuideStatus.UIShip;
					}
				mShipLevelUp.Status (true);
			}

		}else if(clicktarget == ClickTarget.Root){
			mShipLevelUp.Status(false);
			MapManager.Instance.mapModel.canMove = true ;
			ClickUIFinish = true;
			// Tapping the same island again hides its description.
			MapManager.Instance.uiMap.ViewIsland = !MapManager.Instance.uiMap.ViewIsland;
			//显示岛屿的说明
				if(MapManager.Instance.uiMap.ViewIsland){
					MapManager.Instance.uiMap.SetViewIslandUIPosition(islandNO);
				}
		}

	}

	IEnumerator MoveToLockIsland(int islandNO ){
		yield return  mMap.mapOperate.MoveToIsLandSlowly (islandNO , 0f);
		ClickUIFinish = true;
		MapManager.Instance.mapModel.canMove = true ;
		
	}

	IEnumerator InitFishiUI(){
		request = GameAssets.LoadAsync<GameObject> ("Map/ShipLevelUp");
		yield return request;
		fishUIPrefab = request.asset as GameObject;
		mCurrentFishUI = Instantiate (fishUIPrefab);
		mShipLevelUp = mCurrentFishUI.GetComponent<ShipLevelUp> ();
		// Hands this component to the panel so it can refer back to it.
		mShipLevelUp.SetModel (this);
	}

	public bool ShipLevelUpIsInit(){
		return mShipLevelUp != null ;
	}

	/// <summary>
	/// Reads through mShipLevelUp, so it works only after InitFishiUI has finished.
	/// </summary>
	public Transform LevelZero {
		get {
			return mShipLevelUp.LevelZero;
		}
	}
		
}
