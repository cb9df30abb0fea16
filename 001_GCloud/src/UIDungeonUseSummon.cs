/*
 * Shows a popup asking to spend summonConsume to create a dungeon. Init loads the prefab once
 * asynchronously, locking global input while it loads, keeps the instance in mInstance and then
 * shows it. Show and Hide tell EventCenter about the window through BackInfo. EnterDungeon sends a
 * create request; on success the popup hides and JoinDungeon is raised, and on failure the loading
 * state is cleared and a network error is shown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIDungeonUseSummon : MonoBehaviour
{
    public static UIDungeonUseSummon mInstance;
    public Popup popup;
    public Text detail;
    [SerializeField]
    private GameObject _closeBtn;
    [SerializeField]
    private RectTransform _guideClickTarget;

    private static GameAssetRequest request;
    [SerializeField]
    Animator PropAnimator;

    /// <summary>
    /// The load and instantiation happen only when no instance exists; later calls just show the
    /// existing one.
    /// </summary>
    public static IEnumerator Init()
    {
        if (mInstance == null)
        {
            Global.locked = true;
            request = GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonUseSummon");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<UIDungeonUseSummon>();
            Global.locked = false;
        }
        yield return mInstance.Show();
    }

    void Awake()
    {
        detail.text = string.Format(Language.GetText("UI.Dungeon.UseSummon.Detail"), DungeonData.dataBase.summonConsume);
        popup.isPopup = false;
    }

    private IEnumerator Show()
    {
        yield return popup.Show();
        // Registering Hide as the close callback lets the window system close this popup.
        BackInfo info = new BackInfo(mInstance.name);
        info.close = mInstance.Hide;
        EventCenter.Invoke("WindowChange", info);
    }

    public void Hide()
    {
        PropHide();
        StartCoroutine(popup.Hide());
        // isCleanList is false here, unlike the default used in Show.
        BackInfo info = new BackInfo(mInstance.name);
        info.isCleanList = false;
        EventCenter.Invoke("CloseWindow", info);


    }
    public void EnterDungeon()
    {
        Global.loadingActive = true;
        DungeonSceneManager.Request(DungeonData.Classify.create, null, RequestCallback_CreateDungeon);
        
    }

    /// <summary>
    /// A nonzero ret means failure; loadingActive must be turned off on both paths, or the loading
    /// state would stay on.
    /// </summary>
    private void RequestCallback_CreateDungeon(int ret, DungeonData.Classify type)
    {
        if (ret != 0)
        {
            Global.loadingActive = false;
            NetUtils.BadNetwork();
            return;
        }
        Hide();
        Global.loadingActive = false;
        EventCenter.Invoke("JoinDungeon", DungeonData.Classify.create);
        EventCenter.Invoke("UnionShowGetFoodReward", false);
    }

    /// <summary>
    /// Clears the static reference so the next Init loads again, and unloads the prefab request.
    /// </summary>
    void OnDestroy()
    {
        mInstance = null;
        request.Unload();
    }

    private void PropHide()
    {
        PropAnimator.SetTrigger("xiaoshi");
    }

    public bool Visible
    {
        get { return popup.visible; }
    }

    public RectTransform GetGuideClickRectTransform()
    {
        return _guideClickTarget;
    }
    public void SetCloseBtnActive(bool enable)
    {
        _closeBtn.SetActive(enable);
    }
}
