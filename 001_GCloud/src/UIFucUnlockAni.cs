/*
 * Plays the feature-unlock animation from a prefab that is loaded once and held in static fields.
 * Show runs Init when no instance exists, which holds Global.locked during the async load. It then
 * picks the data, sizes the icon, sets the name and fades in the start panel. Clicking the start
 * button runs StartUnlock once. If the star check or the server request fails, it finishes the
 * guide task and destroys the object. On success, FlyIntoAct moves the icon toward the feature's
 * entry, starts that feature's guide and destroys the object. While the object is enabled, IsForce
 * and Global.maskActive both read true.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIFucUnlockAni : MonoBehaviour
{
    /// <summary>
    /// Mirrors the static _isForce, which OnEnable sets and OnDisable clears.
    /// </summary>
    public static bool IsForce
    {
        get { return _isForce; }
        private set { _isForce = value; }
    }

    /// <summary>
    /// The icon's move and shrink take _iconFlyTime; the mask and panel fade out over
    /// _maskHideTime.
    /// </summary>
    private float            _iconFlyTime = 1f;
    private float            _maskHideTime = 0.3f;

    private ObjectCache      _roleAssets;  //角色资源库

    [SerializeField]
    private Image            _unlockSprite;  //功能Icon
    [SerializeField]
    private Image            _mask;  //解锁Mask
    [SerializeField]
    private Text             _unlockId;  //功能名字
    [SerializeField]
    private CanvasGroup      _canvasGroup;
    [SerializeField]
    private CanvasGroup      _startNewFuc;  //开启新功能界面
    [SerializeField]
    private Button           _starUnlockBtn;
    private Animator         _spriteAnimator;

    /// <summary>
    /// Set only by Init, which Show calls only while this is null.
    /// </summary>
    private static UIFucUnlockAni  s_instance;  //解锁动效管理器单例实例
    /// <summary>
    /// Kept so that OnDestroy can unload the prefab loaded by Init.
    /// </summary>
    private static GameAssetRequest s_request;  //预设加载方式

    private FucUnlockData    _data; //功能资料

    /// <summary>
    /// Cleared on the first click and not reset here, so each instance runs StartUnlock at most
    /// once.
    /// </summary>
    private bool       isCanClick = true;

    private static bool     _isForce; //强制功能气泡
    /// <summary>
    /// Square target boxes, chosen by id in CacluateTextureWH.
    /// </summary>
    private Vector2 _targetTextureWH    = new Vector2(256,  256);
    private Vector2 _targetStaticTextureWH = new Vector2(200, 200);
    private Vector2 _targetStatic2TextureWH = new Vector2(225, 225);

    private void Awake()
    {
        _roleAssets = transform.Find("RoleAssets").GetComponent<ObjectCache>();
        _starUnlockBtn.onClick.AddListener(OnStartUnlock);
        _startNewFuc.gameObject.SetActive(false);
        // Awake runs during the Instantiate in Init, before Show can replace this data with a
        // requested id.
        _data = MonoSingleton<FucUnlockMgr>.Instance.curUnlockData;
    }

    private void OnDestroy()
    {
        // Releases the prefab request loaded in Init.
        s_request.Unload();
    }

    private void OnEnable()
    {
        // Destroying the object through Hide triggers OnDisable, which clears both flags again.
        _isForce = true;
        Global.maskActive = true;
    }

    private void OnDisable()
    {
        _isForce = false;
        Global.maskActive = false;
    }

    //解锁功能提示动效
    private static IEnumerator Init()
    {
        if (s_instance == null)
        {
            // Global.locked stays true from the start of the load until the instance exists.
            Global.locked = true;
            s_request = GameAssets.LoadAsync<GameObject>("FucUnlock/UIFucUnlockAni");
            yield return Utils.KeepLocked(s_request);
            // Instantiate runs Awake and OnEnable before s_instance is assigned.
            s_instance = GameObject.Instantiate(s_request.asset as GameObject).GetComponent<UIFucUnlockAni>();
            Global.locked = false;
        }
    }

    public static IEnumerator Show(string param = null)
    {
        if (s_instance == null)
        {
            yield return Init();
        }
        // With no id, the curUnlockData read in Awake is used.
        if (param != null)
        {
            s_instance._data = MonoSingleton<FucUnlockMgr>.Instance.GetUnlockDataById(param);
            // An explicitly requested feature flies to its own activity button, unless it has none (HideList).
            if (s_instance._data.position != ActivityType.HideList)
            {
                s_instance._data.position = ActivityType.ExtList;
            }
        }
        s_instance.PlayAudio("ShowFucUnlockAni.mp3");

        // The icon and name must be set before the panel fades in.
        s_instance.SetSpriteAndText();

        // After a 0.05 s pause, the start panel fades from 0 to 1 over 0.5 s.
        yield return new WaitForSeconds(0.05f);
        s_instance._startNewFuc.gameObject.SetActive(true);
        s_instance._startNewFuc.alpha = 0;
        s_instance._startNewFuc.DOFade(1, 0.5f);
    }

    private void SetSpriteAndText()
    {
        Sprite sprite = _roleAssets.GetSprite(_data.id);
        // The size comes from the sprite's texture proportions, worked out before the sprite is
        // assigned.
        _unlockSprite.rectTransform.sizeDelta = CacluateTextureWH(sprite, _data.id);
        _unlockSprite.sprite = sprite;
        _unlockId.text = Language.GetText("ActivityName.Name."+_data.id);
    }

    //素材大小自适应
    private Vector2 CacluateTextureWH(Sprite sprite, string id)
    {
        float width;
        float height;
        Vector2 targetWH = _targetTextureWH;
        // The id chooses the target box and the icon position: "fisher" is shifted 30 units right
        // from its current position, and every other id is reset to the origin.
        switch (id)
        {
            case "fisher":
                targetWH = _targetTextureWH;
                _unlockSprite.transform.localPosition += new Vector3(30, 0, 0);
                break;
            case "dungeon":
            case "bet":
            case "pet":
                targetWH = _targetStaticTextureWH;
                _unlockSprite.transform.localPosition = Vector3.zero;
                break;
            case "mineShell":
            case "superWheel":
                targetWH = _targetStatic2TextureWH;
                _unlockSprite.transform.localPosition = Vector3.zero;
                break;
            default:
                targetWH = _targetTextureWH;
                _unlockSprite.transform.localPosition = Vector3.zero;
                break;
        }
        // Uses the full texture size. For example, 512x256 gives a ratio of 2, so a 256 box yields
        // 256x128. A 128x256 texture gives 0.5, so a 200 box yields 100x200.
        float spriteWHRatio = (float)sprite.texture.width / sprite.texture.height;
        if (spriteWHRatio >= 1)
        {
            width = targetWH.x;
            height = targetWH.y / spriteWHRatio;
        }
        else
        {
            height = targetWH.x;
            width = targetWH.x * spriteWHRatio;
        }
        return new Vector2(width, height);
    }

    private IEnumerator FlyIntoAct()
    {
        // Stays at zero when the position or the HideList id matches no case below.
        Vector3 targetpos = new Vector3();
        switch (_data.position)
        {
            case ActivityType.ActList:
                // ActList targets the shared switch rect; ExtList targets this feature's own
                // activity button.
                targetpos = ActivityCenter.mInstance.SwitchRect.position;
                break;
            case ActivityType.ExtList:
                targetpos = ActivityCenter.mInstance.GetActButton(_data.id).position;
                break;
            case ActivityType.HideList:
                if (_data.id == "fisher" || _data.id == "mineShell")
                {
                    targetpos = UIMenu.instance.button.transform.position + new Vector3(0.5f, 0, 0);
                }
                else if (_data.id == "bet")
                {
                    targetpos = Wheel.Instance.Ring.transform.position + new Vector3(0, -1.2f, 0);
                }
                else if (_data.id == "superWheel")
                {
                    // superWheel with HideList skips the flight. The guide is started through
                    // CoroutineProxy rather than on this object, which Hide destroys.
                    Hide();
                    CoroutineProxy.Start(StartFucGuide());
                    yield break;
                }
                break;
        }
        // superWheel with any other position reaches here and does nothing more.
        if (_data.id != "superWheel")
        {
            _mask.DOFade(0, _maskHideTime);
            _canvasGroup.DOFade(0, _maskHideTime);
            PlayAudio("AngryBirdUseMagicStick.mp3");
            // Turning off the Animator stops it from driving the icon while the tweens move, fade
            // and shrink it to one fifth.
            _unlockSprite.GetComponent<Animator>().enabled = false;
            _unlockSprite.transform.DOMove(targetpos, _iconFlyTime).SetEase(Ease.InOutQuart);
            _unlockSprite.DOFade(0, 1.5f).SetEase(Ease.InOutQuart);
            Tween tween = _unlockSprite.transform.DOScale(Vector3.one / 5, _iconFlyTime).SetEase(Ease.InOutQuart);
            // Only the scale tween, which lasts _iconFlyTime, is awaited before the guide starts.
            yield return Utils.KeepLocked(tween.WaitForCompletion());
            //开启功能引导
            CoroutineProxy.Start(StartFucGuide());
            StopAudio();
            Hide();
        }
    }

    private void PlayAudio(string audioName)
    {
        GuideAudioPlayer.Instance.PlayAudio(audioName, 0f);
    }

    private void StopAudio()
    {
        GuideAudioPlayer.Instance.StopAudio();
    }

    private void OnStartUnlock()
    {
        if (isCanClick)
        {
            isCanClick = false;
            StartCoroutine(StartUnlock());
        }
    }

    //开始解锁功能
    private IEnumerator StartUnlock()
    {
        // With too few stars, the guide task is finished, the object is destroyed and a two-second
        // tip is shown.
        if (!MonoSingleton<FucUnlockMgr>.Instance.IsCanUnlock())//星不够解锁下一个
        {
            MonoSingleton<FucUnlockMgr>.Instance.GuideTaskFinish();
            Hide();
            //提示星星不足以解锁
            TopTip.Show(Language.GetText("FucUnlock.starless"), 2f, null);
        }
        else//星星足够
        {
            //请求服务端解锁当前功能
            yield return MonoSingleton<FucUnlockMgr>.Instance.UnlockCurFuc();
            // A failed server unlock ends the same way, without the flight.
            if (!MonoSingleton<FucUnlockMgr>.Instance.IsRequestSucess)
            {
                MonoSingleton<FucUnlockMgr>.Instance.GuideTaskFinish();
                Hide();
            }
            else
            {
                yield return s_instance.FlyIntoAct();            //飞向入口
            }
        }
    }

    //活动开启引导
    private IEnumerator StartFucGuide()
    {
        // The guides for dungeon, fisher, slingshot and mineShell are awaited, so GuideTaskFinish
        // waits for them. The others are only started, and unknown ids go straight to
        // GuideTaskFinish.
        switch (_data.id)
        {
            case "dungeon":
                yield return DungeonGuide.StartGuide();
                break;
            case "superWheel":
                SuperWheelGuide.StartGuide();
                break;
            case "pet":
                GuideMgr.Instance.ActiveGuide(GuideID.Pet);
                break;
            case "fisher":
                yield return MapGuide.GuideByForce();
                break;
            case "slingshot":
                yield return AngryBirdGuide.StartGuide();
                break;
            case "family":
                GuideMgr.Instance.ActiveGuide(GuideID.Union);
                break;
            case "bet":
                BetGuide.StartGuide();
                break;
            case "mineShell":
                yield return MapGoldGuide.GuideByForce();
                break;
        }
        MonoSingleton<FucUnlockMgr>.Instance.GuideTaskFinish();
    }

    private void Hide()
    {
        // Destroying the object also runs OnDisable and OnDestroy, which clear the flags and
        // unload the request.
        GameObject.Destroy(gameObject);
    }
}
