/*
 * Loads a dungeon exit button panel once through an async asset request, keeps it as a static
 * singleton, and slides its inner rect in and out. Init must run first: it instantiates the
 * prefab, registers it with DungeonSceneManager and leaves it inactive until the dungeon enter
 * event reactivates it. While the dungeon scene manager exists, Update picks Hide when a popup or
 * guide is active and Show otherwise. The visible flag turns repeated calls into no-ops. Click
 * forwards to whichever of the main or battle UI is active.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class UIDungeonExit : MonoBehaviour
{
    public static UIDungeonExit mInstance;

    bool visible;
    /// <summary>
    /// Lazily caches the first child, the panel that Hide switches off once its slide-out finishes.
    /// </summary>
    GameObject container { get { if (mContainer == null) { mContainer = transform.GetChild(0).gameObject; } return mContainer; } }
    GameObject mContainer;

    /// <summary>
    /// Static so that Init and OnDestroy share one request, which OnDestroy unloads.
    /// </summary>
    static GameAssetRequest request;
    Vector2 visiblePos;
    Vector2 hidePos;

    public static IEnumerator Init()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonExit");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<UIDungeonExit>();
            DungeonSceneManager.MarkAsset(DungeonSceneManager.AssetName.DungeonExit,request,mInstance.gameObject);
            // If the prefab is active, Awake has already run during Instantiate, so the
            // enter-event listener is in place before the object is switched off.
            mInstance.gameObject.SetActive(false);
        }
    }

    void Awake()
    {
        InitStatus();
        EventCenter.AddListener<object>(EventNames.DungeonEnterEvnt, EnterDungeonShow);
    }
    void OnDestroy()
    {
        mInstance = null;
        request.Unload();
        EventCenter.RemoveListener<object>(EventNames.DungeonEnterEvnt, EnterDungeonShow);
    }
    void InitStatus()
    {
        visiblePos = transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition;

        // The hidden spot is 120 units left of the authored one; for example, visible (0, 0) gives
        // hidden (-120, 0). The rect starts hidden with visible false, so the first Show slides it
        // in.
        hidePos = visiblePos + Vector2.left * 120;
        transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = hidePos;
    }
    void EnterDungeonShow(object parms)
    {
        gameObject.SetActive(true);
    }
    void Update()
    {
        if (DungeonSceneManager.mInstance != null)
        {
            if (Global.isPopup || (DungeonGuide.guide != null && DungeonGuide.guide.inGuide))
            {
                Hide();
            }
            else
            {
                Show();
            }
        }
    }
    void Show()
    {
        if (visible)
        {
            return;
        }
        visible = true;
        gameObject.SetActive(true);

        var Rt = transform.GetChild(0).GetChild(0).GetComponent<RectTransform>();
        container.SetActive(true);

        // Killing tweens first stops a pending Hide's OnComplete from turning the container off
        // after a Show.
        DOTween.Kill(Rt, false);
        Rt.DOAnchorPos(visiblePos, 0.4f, false);
    }
    void Hide()
    {
        if (!visible)
        {
            return;
        }
        visible = false;
        // The GameObject must stay active for the tween to run; only the container is turned off
        // at the end.
        gameObject.SetActive(true);

        var Rt = transform.GetChild(0).GetChild(0).GetComponent<RectTransform>();
        DOTween.Kill(Rt, false);
        Rt.DOAnchorPos(hidePos, 0.4f, false).OnComplete(() => { container.SetActive(false); });
    }
    public void Click()
    {
        if (UIDungeonMain.mInstance.visible)
        {
            UIDungeonMain.mInstance.ExitDungeon();
        }
        else if(UIDungeonBattle.mInstance != null && UIDungeonBattle.mInstance.inBattle)
        {
            UIDungeonBattle.mInstance.Exit();
        }
    }
}
