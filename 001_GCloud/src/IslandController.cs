/*
 * Handles the player's own island's reactions to global events. On game start it loads a repair
 * panel, and each frame it shows that panel only while the camera rests on the island. A build
 * event focuses the camera, creates the building, plays a level-up effect and scales the new
 * building in. An attack event waits for the camera to settle, shakes it, and then either breaks
 * the shield or plays a bomb effect and recreates the building slot. Listeners are added in
 * OnEnable and removed in OnDisable, and build focus positions are cached per island id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class IslandController : MonoBehaviour
{
    /// <summary>
    /// World-space camera focus points keyed by building index; the whole dictionary is replaced
    /// whenever the island id differs from cachedIslandId.
    /// </summary>
    private Dictionary<int, Vector3> buildingFocusPositions;
    public RectTransform canvas;
    private Island island;
    private RepairPanel repairPanel;
    private BuildStar buildStar;
    private BuildEffect buildEffect;
    private ObjectPool pool;
    private GameObject buildingLevelUp;

    /// <summary>
    /// Kept as a field so OnDestroy can unload the level-up asset that Build loads.
    /// </summary>
    GameAssetRequest levelUpRequest;

    /// <summary>
    /// 缓存上一个派系的建筑配置,下次加载派系建筑时,计算建筑位置重复使用
    /// </summary>
    private int cachedIslandId = -1;
    private void Awake()
    {
        island = GetComponent<Island>();
        // Awake runs before OnEnable, so the global self island is set before any listener here
        // can fire.
        Global.selfIsland = island;
    }

    private void OnEnable()
    {
        EventCenter.AddListener("GameStart", OnGameStart);
        EventCenter.AddListener("Build", OnBuild);
        EventCenter.AddListener("GetShield", OnGetShield);
        EventCenter.AddListener("CameraStatus", OnCameraChange);
        EventCenter.AddListener("BuildEffect", OnBuildEffect);
        EventCenter.AddListener("SelfBeAttacked", OnSelfBeAttacked);
    }


    private void OnDisable()
    {
        EventCenter.RemoveListener("GameStart", OnGameStart);
        EventCenter.RemoveListener("Build", OnBuild);
        EventCenter.RemoveListener("GetShield", OnGetShield);
        EventCenter.RemoveListener("CameraStatus", OnCameraChange);
        EventCenter.RemoveListener("BuildEffect", OnBuildEffect);
        EventCenter.RemoveListener("SelfBeAttacked", OnSelfBeAttacked);
    }
    private void OnDestroy()
    {
        if (levelUpRequest != null)
        {
            levelUpRequest.Unload();
        }
        levelUpRequest = null;
    }

    private void OnGameStart(object args)
    {
        // Unsubscribing here makes the panel load once per enable; OnEnable adds the listener
        // again if the component is re-enabled.
        EventCenter.RemoveListener("GameStart", OnGameStart);
        StartCoroutine(LoadRepairPanel());
    }

    private void Update()
    {
        if (repairPanel != null)
        {
            // The panel is hidden whenever the camera is away from the island or still moving to a
            // focus point.
            repairPanel.visible = Global.camera.status == CameraStatus.Island && !Global.camera.focusing;
        }
    }

    IEnumerator LoadRepairPanel()
    {
        var request = GameAssets.LoadAsync<GameObject>("Island/RepairPanel");
        yield return request;
        var repairPanelGo = GameObject.Instantiate(request.asset as GameObject);
        repairPanelGo.transform.SetParent(canvas, false);
        repairPanel = repairPanelGo.GetComponent<RepairPanel>();
        // This first value ignores focusing; Update corrects it on the next frame.
        repairPanel.visible = Global.camera.status == CameraStatus.Island;
    }


    private void OnBuild(object args)
    {
        Hashtable ht = (Hashtable)args;
        StartCoroutine(Build(ht));
    }

    IEnumerator Build(Hashtable ht)
    {
        int index = (int)ht["index"];
        // Only slot indices 0 through 4 are built; any other index logs and stops the coroutine.
        if (index < 0 || index >= 5)
        {
            Debug.LogError("Build failed." + index + " " + island.data.buildings[index] + " " + island.data.GetBuildingStatus(index));
            yield break;
        }

        // The level-up effect is loaded and instantiated once, then reused, hidden, for later
        // builds.
        if (buildingLevelUp == null)
        {
            levelUpRequest = GameAssets.LoadAsync<GameObject>("Common/BuildingLevelUp");
            yield return levelUpRequest;

            buildingLevelUp = GameObject.Instantiate(levelUpRequest.asset as GameObject);
            buildingLevelUp.transform.SetParent(Global.assets.container, false);
            buildingLevelUp.SetActive(false);
        }

        Vector3 buildPosition = GetBuildPosition(island.data.islandId, index);
        Global.camera.Focus(buildPosition);

        // The placeholder is captured before CreatBuilding so it can be shrunk and destroyed after
        // the real building takes the slot.
        GameObject virtualBuilding = island.GetBuilding(index);//虚拟建筑,有虚拟建筑表示正在生成
        yield return island.CreatBuilding(index, false);

        GameObject building = island.GetBuilding(index);
        if (building == null)
        {
            yield break;
        }


        // Deactivating and then activating re-enables the effect for each build, even if an
        // earlier build left it active.
        buildingLevelUp.SetActive(false);
        buildingLevelUp.SetActive(true);
        buildingLevelUp.transform.position = buildPosition;

        // The real building stays hidden during the 1.5 second effect and then grows from 30
        // percent of its scale; for a scale of (1,1,1) it starts at (0.3,0.3,0.3) and returns to
        // (1,1,1) over 0.5 seconds with an OutBack ease.
        building.SetActive(false);
        if ((bool)ht["isShowStar"])
        {
            StartCoroutine(StarFly(buildPosition, 0.5f));
        }

        if (virtualBuilding != null)
        {
            // DOKill stops any running tween so that the 0.2 second shrink to 30 percent is not
            // overridden.
            virtualBuilding.transform.DOKill();
            virtualBuilding.transform.DOScale(virtualBuilding.transform.localScale * 0.3f, 0.2f);
        }

        yield return new WaitForSeconds(1.5f);//等待特效完整展现

        if (virtualBuilding != null)
        {
            UnityEngine.Object.Destroy(virtualBuilding);
        }

        if (building != null)
        {
            building.SetActive(true);
            Vector3 oldScale = building.transform.localScale;
            building.transform.localScale = oldScale * 0.3f;
            building.transform.DOKill();
            building.transform.DOScale(oldScale, 0.5f)
           .SetEase(Ease.OutBack);
        }
    }

    IEnumerator StarFly(Vector3 buildingPosition, float Delay = 0)
    {
        yield return new WaitForSeconds(Delay);
        EventCenter.Invoke("StarFly", buildingPosition);
    }


    /// <summary>
    /// Resets the shield to hidden, with zero scale and a zero flicker, with no building as target.
    /// </summary>
    private void OnGetShield(object args)
    {
        if (island.shield.gameObject.activeSelf)
        {
            island.shield.gameObject.SetActive(false);
        }
        island.shield.TransformScale(null, Vector3.zero);
        island.shield.PlayFlicker(0f, 0f, null);
    }

    private void OnCameraChange(object args)
    {
        // New-island lookup runs only while the camera moves to the island and the island data is
        // loaded.
        if (Global.camera.status == CameraStatus.ToIsland && island.data != null)
        {
            island.data.TryFindNewIsland(null);
        }
    }

    private void OnBuildEffect(object args)
    {
        if (args != null)
        {
            // A value of -1 completes the current build effect. When handbook data is back, -1 or
            // the handbook's light building index returns before any new effect is created.
            int building = (int)args;
            if (building == -1 && buildEffect != null)
            {
                buildEffect.CompleteTask();
            }
            if (HandbookMgr.Instance.IsDataBack)
            {
                if (building == -1)
                {
                    return;
                }
                //城堡在手册处于顶层时做灯光特校
                if (HandbookMgr.Instance.lightBuild == building)
                {
                    return;
                }

            }
        }

        if (buildEffect == null)
        {
            // A BuildEffect is added only while none is held, so repeated events reuse the one
            // instance.
            buildEffect = canvas.gameObject.AddComponent<BuildEffect>();
            buildEffect.Play();
        }
    }
    private void OnSelfBeAttacked(object args)
    {
        StartCoroutine(SelfBeAttacked(args));
    }

    IEnumerator SelfBeAttacked(object args)
    {
        LitJson.JsonData messageData = args as LitJson.JsonData;
        // The message id is 1-based, so an id of 3 gives building index 2.
        int index = JsonUtils.GetInt(messageData, "id", 0) - 1;
        bool defend = JsonUtils.GetBool(messageData, "defend", false);
        // Only defendType 3 selects the mini shield path.
        bool isMiniDefence = JsonUtils.GetInt(messageData, "defendType", 0) == 3;

        GameObject building = island.GetBuilding(index);
        if (building == null)
        {
            Debug.LogError("User has no building to attack. index:" + index);
            yield break;
        }
        Vector3 position = Island.GetBombConfig(island.data.islandId, index);
        if (island.shield.gameObject.activeSelf)
        {
            island.shield.gameObject.SetActive(false);//特效播完后 盾已经破碎 等系统攻打武器把盾牌打出来
        }
        if (Global.camera.isPlayOrIsland)
        {
            // The do-while waits at least one frame, then keeps waiting while the camera is in
            // transition, busy or focusing.
            do
            {
                yield return 0;
            }
            while (Global.camera.status == CameraStatus.ToPlay ||
                Global.camera.status == CameraStatus.ToIsland ||
                Global.camera.busy ||
                Global.camera.focusing);

            //相机抖动一下
            Global.locked = true;

            // StartCoroutine runs Shake up to its first yield before returning, so locked is true
            // only for that synchronous part.
            StartCoroutine(Global.camera.Shake(0.4f));
            Global.locked = false;
        }

        if (defend)//如果被防守
        {
            Vector3 breakPos;
            // A full-size shield breaks at position + (0,1,2), so (2,0,3) gives (2,1,5); any other
            // scale uses position + (1,1,1).
            if (island.shield.scale == Vector3.one)
            {
                breakPos = position - new Vector3(0, (-1), -2);
            }
            else
            {
                breakPos = position + Vector3.one;
            }

            //大盾或小盾爆炸
            island.shield.breakPosition = breakPos;

            if (isMiniDefence)
            {
                island.shield.TransformMiniShieldScale(building, position);
                island.shield.PlayMiniShieldBreakEffect();
            }
            else
            {
                island.shield.TransformScale(building, position);
                island.shield.PlayFlicker(0f, 0f, null);
            }

            island.shield.PlayBomb();
            AudioPlayer.Play("AttackShieldCrack.mp3");
        }
        else
        {
            // The bomb asset is loaded for each undefended attack and unloaded after the clone
            // deactivates itself.
            var asset = GameAssets.LoadAsync<GameObject>("Effects/Effect_Bomb/BuildingBomb");
            yield return asset;
            GameObject prefab = asset.asset as GameObject;
            GameObject clone = UnityEngine.Object.Instantiate<GameObject>(prefab);
            clone.transform.SetParent(island.transform);
            clone.transform.localPosition = position;
            // CreatBuilding is called with true while the bomb plays, and the loop below waits
            // until the clone deactivates itself.
            StartCoroutine(island.CreatBuilding(index, true));
            while (clone.activeSelf)
                yield return 0;
            UnityEngine.Object.Destroy(clone);
            asset.Unload();
        }
    }


    private Vector3 GetBuildPosition(int islandId, int buildingIndex)
    {

        // The cache check uses the current island data's id, while the config lookup uses the
        // islandId argument; Build passes that same id.
        if (cachedIslandId != island.data.islandId)
        {
            buildingFocusPositions = new Dictionary<int, Vector3>();
            cachedIslandId = island.data.islandId;
        }
        if (!buildingFocusPositions.ContainsKey(buildingIndex))
        {
            // The configured local point is converted to world space through this transform and
            // stored, so later builds in the same slot reuse it.
            buildingFocusPositions[buildingIndex] = this.transform.TransformPoint(Island.GetBuildConfig(islandId, buildingIndex));
        }
        return buildingFocusPositions[buildingIndex];
    }
}
