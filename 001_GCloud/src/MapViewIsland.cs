/*
 * Places a magnifier button over an island on the map and sends a click either to viewing a past
 * island or to building the current one. Which case applies comes from comparing
 * mapModel.CurrentIslandNum with IslandId. A smaller number means view, and equal numbers mean
 * build. The view path hides the map UI, opens the island checker with the player's profile, and
 * passes OnBack2Map as the callback that restores the map. SetMap must supply the UI_Map before a
 * view click, because both hiding and restoring the map use it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MapViewIsland : MonoBehaviour
{
    [SerializeField]
    private GameObject magnifier;
    [SerializeField]
    private Text text;
    [SerializeField]
    private Sprite spr_ViewIsland;
    [SerializeField]
    private Sprite spr_BuildIsland;
    [SerializeField]
    private Outline txt_Outline;

    private Color col_ViewIsland = new Color(68 / 255f, 130 / 255f, 7 / 255f);
    private Color col_BuildIsland = new Color(8 / 255f, 160 / 255f, 141 / 255f);

    private Button magnifierButton;
    private UI_Map mUIMap;
    private bool _isShow;
    public bool IsShow
    {
        get { return _isShow; }
        set
        {
            _isShow = value;
            // Setting IsShow re-evaluates the island comparison every time, so the label and
            // sprite follow the current model.
            if (_isShow) _showui();
            else _hideui();
        }
    }
    void Start()
    {
        magnifierButton = magnifier.GetComponent<Button>();
        magnifierButton.onClick.AddListener(BtnViewIsland);
        IsShow = false;
    }

    public void SetMap(UI_Map uiMap)
    {
        mUIMap = uiMap;
    }

    void OnDestroy()
    {
        magnifierButton.onClick.RemoveListener(BtnViewIsland);
    }

    private void _hideui()
    {
        if (magnifier != null)
            magnifier.SetActive(false);
    }

    private void _showui()
    {
        // The two conditions exclude each other, so at most one branch runs. When CurrentIslandNum
        // is greater than IslandId, neither runs and the magnifier is left as it was.
        if (IsViewOldIsland() && magnifier != null)
        {
            text.text = Language.GetText("ui.map.viewisland");
            txt_Outline.effectColor = col_ViewIsland;
            magnifierButton.image.sprite = spr_ViewIsland;
            magnifier.SetActive(true);
        }
        if (IsBuildCurrentIsland() && magnifier != null)
        {
            text.text = Language.GetText("ui.map.tobuildisland");
            txt_Outline.effectColor = col_BuildIsland;
            magnifierButton.image.sprite = spr_BuildIsland;
            magnifier.SetActive(true);
        }
    }

    private void BtnViewIsland()
    {
        if (IsViewOldIsland())
        {
            ToViewIsland();
        }
        if (IsBuildCurrentIsland())
        {
            ToBuildIsland();
        }
    }

    private void OnBack2Map()
    {
        // Global.locked stays set for the whole 1.5 s sequence, and is released only after the map
        // and fog have been restored.
        Global.locked = true;
        CoroutineProxy.Start(Back2Map());
    }
    private IEnumerator Back2Map()
    {
        yield return new WaitForSeconds(0.5f);
        mUIMap.gameObject.SetActive(true);
        // Raises the "MapShowFog" event with true after the map UI is active again.
        EventCenter.Invoke("MapShowFog", true);
        yield return new WaitForSeconds(1f);
        Global.locked = false;
    }

    public void SetPosition(Transform tran)
    {
        // The anchor is the island's first child. Its world position is projected to the screen by
        // the scene camera, then back into world space by the UI camera, so the magnifier sits
        // over the island on screen.
        var position = tran.GetChild(0).position;
        position = Global.camera.cameraComponent.WorldToScreenPoint(position);
        position = Global.uiCamera.ScreenToWorldPoint(position);
        magnifier.transform.position = position;
    }

    private bool IsBuildCurrentIsland()
    {
        if (MapManager.Instance.mapModel.CurrentIslandNum == MapManager.Instance.mapModel.IslandId)
        {
            return true;
        }
        return false;
    }
    private bool IsViewOldIsland()
    {
        if (MapManager.Instance.mapModel.CurrentIslandNum < MapManager.Instance.mapModel.IslandId)
        {
            return true;
        }
        return false;
    }
    private void ToViewIsland()
    {
        AudioPlayer.Play("IslandButtonShow.mp3");
        // Hides the magnifier before the camera moves to the friend view.
        IsShow = false;
        CoroutineProxy.Start(Global.camera.Play(CameraStatus.Friend, 0));
        //查看往期岛屿loader的显示
        var describe = new CheckIslandInfo(Global.userData.uid, Utils.ShortenNick(Global.userData.nick, 8), Global.userData.head > 0 ? "local+" + Global.userData.head : Global.userData.headUrl, Global.userData.Vip.Status == VIPStatus.vip, Global.userData.stars, OnBack2Map, MapManager.Instance.mapModel.CurrentIslandNum);
        CoroutineProxy.Start(UICheckIsland.CheckIsland(describe, true));
        // Sets the far clip plane to 1000 for the camera while the island is viewed.
        Global.camera.cameraComponent.farClipPlane = 1000;
        mUIMap.gameObject.SetActive(false);
    }
    private void ToBuildIsland()
    {
        if (MapManager.Instance.map != null)
        {
            // ToMain is started with true. Without a map instance, only an error is logged.
            CoroutineProxy.Start(MapManager.Instance.map.ToMain(true));
        }
        else
        {
            Debug.LogError("[MapViewIsland.ToBuildIsland] MapManager.Instance.map != null");
        }
    }
}
