/*
 * Loads and shows the floating marker used when a new island is found. GetFuPiao must finish
 * first: it loads prefab 0 or 1, instantiates it inactive under the given parent, and tilts it by
 * island. JumpToNextIsland only activates that instance, so if it runs before the load, nothing
 * happens.
 */
using UnityEngine;
using System.Collections;

public class RoadsRoot : MonoBehaviour
{
    /// <summary>
    /// Static, so the load request is shared by all instances, and the destruction of any one
    /// instance unloads it.
    /// </summary>
    private static GameAssetRequest request;

    private GameObject fuPiao;

    private float startEulerAngles = -5.2f;
    private float perEulerAngles = 9.6154f;
    private Vector3 FuPiaoRotation = Vector3.zero;

    public IEnumerator JumpToNextIsland(int islandId)
    {
        if (fuPiao != null)
        {
            fuPiao.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            AudioPlayer.Play("NewIslandBuildRoad.mp3");
        }
    }

    public IEnumerator GetFuPiao(int index, Transform parent)
    {
        if (index != 1 && index != 0)
        {
            Debug.LogError("index must be 0 or 1."+ "index = "+index);
            yield break;
        }
        var p = "Map/FindNewIslandFuPiao" + index;
        request = GameAssets.LoadAsync<GameObject>(p);
        yield return request;
        var go = request.asset as GameObject;
        if (go != null)
        {
            fuPiao = GameObject.Instantiate(go) as GameObject;
            if (fuPiao != null)
            {
                fuPiao.SetActive(false);
            }
            fuPiao.name = "FindNewIslandFuPiao" + index;
            // Passing true keeps the world position while the marker is reparented. The local
            // rotation is set after reparenting, so it is relative to the parent.
            fuPiao.transform.SetParent(parent,true);


            fuPiao.transform.localEulerAngles = GetRotationByIslandID();


        }
    }

    void OnDestroy()
    {
        if (request != null)
        {
            request.Unload();
            request = null;
        }
        if (fuPiao != null)
        {
            GameObject.Destroy(fuPiao);
            fuPiao = null;
        }
    }
    private Vector3 GetRotationByIslandID()
    {
        // Each island adds perEulerAngles on X. For example, IslandIdBeforeFindNewIsland 3 gives
        // -5.2 + 2 × 9.6154 = 14.0308 degrees.
        FuPiaoRotation.x = startEulerAngles + (MapModel.IslandIdBeforeFindNewIsland - 1) * perEulerAngles;
        return FuPiaoRotation;
    }
}
