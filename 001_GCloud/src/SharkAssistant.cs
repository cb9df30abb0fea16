using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating helper that shows on map, gold map and pet screens and opens UIAssistant when tapped;
/// one instance is kept in mInstance.
/// </summary>
public class SharkAssistant : MonoBehaviour {

	public enum Scene
	{
		map,//世界地图
		playOrIsland,//出航前
		UIPet,//宠物界面
		mapGold,//钻石地图
		Star,//星级评分
		Guide,//引导
        none
	}
	public static SharkAssistant mInstance;

	private static readonly int islandIdToDestroy = 100;

    private static GameAssetRequest request;
    /// <summary>
    /// Loads and spawns the helper only once, and only while islandId is below 100; a second call
    /// while mInstance is set does nothing.
    /// </summary>
    protected internal static IEnumerator Init()
    {
        if (Global.islandData.islandId < islandIdToDestroy && mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Common/UI/SharkAssistant");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<SharkAssistant>();
        }
    }

    public Animator animator;

    private void Update()
    {
        //GameStatus not Playing or has not finished the guide
        if (Global.gameStatus != GameStatus.Playing || (Global.userData.guide != 0))
            return;

        // Once islandId reaches 100 the helper and any open tip panel are destroyed, so Init will
        // not bring it back.
        if (Global.islandData.islandId >= islandIdToDestroy)
            Destroy();

        // With the current switch only the gold map below island 4 passes, so every other scene
        // keeps both flags off.
        if (!canShow())
        {
            animator.SetBool("Show1", false);
            animator.SetBool("Show", false);
            return;
        }
        
        //mainUIVisible is false and camera is not in map  and ui is not pet UI
        //UIIslandUpgrade.Visible is true
        //camera is focusing on somewhere
        //not popping anything up and camera is not in mapGold and ui is not pet UI
        //ShowSelect==SharkAssistant.Scene.none
        //UIAssistant is visible !!!
        //MapGuide is guiding
        //find new island
        if ((!Global.mainUIVisible && Global.camera.status != CameraStatus.Map && !UIPet.active) ||
            UIIslandUpgrade.Visible || Global.camera.focusing ||
            (Global.isPopup && Global.camera.status != CameraStatus.MapGold && !UIPet.active) ||
            ShowSelect() == Scene.none || 
            UIAssistant.visible || 
            MapGuide.IsGuiding ||
            Global.isFindingNewIsland
            ) 
        {
            animator.SetBool("Show1", false);
            animator.SetBool("Show", false);
            return;
        }

        // Keeps the helper drawn above its siblings each frame, since other UI can be added later
        // under the same parent.
        transform.SetAsLastSibling();
        //if Camera is MapGold or Map, or UIPet is showing out
        if ((Global.camera.status == CameraStatus.MapGold || Global.camera.status == CameraStatus.Map) || UIPet.active)
        {
            animator.SetBool("Show", false);
            animator.SetBool("Show1", true);
        }
        else
        {
            animator.SetBool("Show1", false);
            animator.SetBool("Show", true);
        }

        //set the parent Transform
        if (UIPet.active)
        {
            // On the pet screen the helper moves under the popup layer so it is not covered by the
            // pet UI.
            transform.SetParent(Global.canvas.popup.adaptive, false);
        }
        else
        {
            transform.SetParent(Global.canvas.content.adaptive, false);
        }
    }

    /// <summary>
    /// Only the gold map scene can return true, and only for islandId 0 to 3.
    /// </summary>
    private bool canShow()
    { 
        switch (ShowSelect())
        {
            case Scene.playOrIsland:
                return false;
            case Scene.map:
                return false;
            case Scene.mapGold:
                return (Global.islandData.islandId < 4);
            case Scene.UIPet:
                return false;
            default:
                return false;
        }
    }

    public void Click()
    {
        // Taps are ignored while hidden, that is when neither animator flag is set, and during
        // locks, camera focus, wheel play or a guide.
        if (Global.locked || Global.camera.focusing || Wheel.playing || GuideMgr.Instance.IsGuideing || (!animator.GetBool("Show") && !animator.GetBool("Show1")))
            return;
        StartCoroutine(UIAssistant.Init());
    }

    /// <summary>
    /// Checks run in priority order: the pet UI wins over any camera state, then map, then gold
    /// map.
    /// </summary>
    public Scene ShowSelect()
    {
        if (UIPet.active)
        {
            return Scene.UIPet;
        }

        if (Global.camera.status == CameraStatus.Map)
        {
            return Scene.map;
        }

        if (Global.camera.status == CameraStatus.MapGold)
        {
            return Scene.mapGold;
        }

        return Scene.none;
    }

    private void Destroy()
    {
        if (mInstance != null)
        {
            Destroy(gameObject);
            mInstance = null;
        }

        if (UIAssistant.mModel != null)
        {
            Destroy(UIAssistant.mModel.gameObject);
        }
    }

    private void OnDestroy()
    {
        // Releases the loaded asset when the helper is destroyed.
        request.Unload();
    }
}
