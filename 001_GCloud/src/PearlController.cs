/*
 * Manages the pearl-mining scene object, a singleton loaded on demand and kept parked far
 * off-screen while idle. ToGold stores the camera statuses to return through and starts the entry
 * coroutine. That coroutine waits for the game to go idle, covers the switch with clouds and
 * initializes the map UI. BackToIslandInCoroutine replays the stored statuses and parks the object
 * again. Each frame a throttled check starts or stops the digging particles and looped sound, and
 * camera status events toggle the wood overlay attached to the camera.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PearlController : MonoBehaviour {
    public Miners[] miners;
    private Camera _mainCrma;
    private Animator _woodAnimator;
    public GameObject wood;
    [SerializeField] private GameObject woodOnsea;
    public ParticleSystem particle;
    public Texture[] textures;
    static GameAssetRequest request;
    private RaycastHit objHit;
    private Ray ray;
    private Vector3 initPosition;
    public static PearlController Instance;

    private int ID_digging = -1;

    /// <summary>
    /// The setter takes a ratio where 1 leaves the gold at its original position and scale. At 0 it
    /// sits 0.01 lower and is scaled to 0.8.
    /// </summary>
    public float woodGoldHight
    {
        set
        {
            woodGold.localPosition = mWoodGoldHeight - Vector3.up * 0.01f * (1 - value);
            woodGold.localScale = Vector3.one - Vector3.one * 0.2f * (1 - value);
        }
    }

    Transform woodGold;
    Vector3 mWoodGoldHeight;

    public void ToGoldByDefault()
    {
        ToGold(new CameraStatus[] { CameraStatus.Sky, CameraStatus.Play });
    }

    static System.Action s_onReturnBack;
    CameraStatus[] _backStatusArray;
    public void ToGold(CameraStatus[] sourceStatus, System.Action onReturnBack = null)
    {
        // The callback is static, so a later ToGold call replaces any callback still pending.
        s_onReturnBack = onReturnBack;
        _backStatusArray = sourceStatus;

        StartCoroutine(GoToMapGoldInCoroutine());
    }

    private IEnumerator GoToMapGoldInCoroutine()
    {
        if (CanNotStart())
            yield break;

        if(Global.camera.status != CameraStatus.Map && Global.camera.status != CameraStatus.Play)
            yield break;

        // Polls every 0.1 s. After 50 polls, about five seconds, it logs a warning and abandons
        // the transition.
        int count = 0;
        while (Global.busy)
        {
            yield return new WaitForSeconds(0.1f);
            count++;
            if (count > 50)
            {
                Debug.LogWarning("Global.busy为真的状态超过五秒了！");
                yield break;
            }
        }

        SetMinersWork(true);
        Global.locked = true;
        yield return Global.camera.cloud.Show();

        // Restoring the start position brings the object back from its off-screen parking offset.
        // It is done again after the camera move and UI setup.
        transform.position = initPosition;
        yield return Global.camera.Play(CameraStatus.MapGold);

        yield return UIMapGold.Initialize();

        transform.position = initPosition;
        Global.locked = false;

        _woodAnimator.enabled = true;
        _woodAnimator.SetTrigger("show");

        Global.camera.cloud.Hide();
    }

    public IEnumerator BackToIslandInCoroutine()
    {
        if (CanNotStart())
            yield break;

        if (Global.camera.status != CameraStatus.MapGold)
            yield break;

        SetMinersWork(false);

        _woodAnimator.enabled = true;
        _woodAnimator.SetTrigger("hide");

        // The callback runs once and is cleared before the camera starts returning.
        if(s_onReturnBack != null)
        {
            s_onReturnBack();
            s_onReturnBack = null;
        }
        yield return Global.camera.PlayInOrder(_backStatusArray);

        _backStatusArray = null;
        // Parks the object 200 units away on each axis, as Awake does. It stays active, which
        // CanNotStart requires.
        gameObject.transform.position += Vector3.one * 200;
        // Waits for the map UI's popup to close before destroying that UI.
        while (UIMapGold.uiMapGold.PopVisible)
            yield return null;

        if(UIMapGold.uiMapGold != null)
            Destroy(UIMapGold.uiMapGold.gameObject);
    }

    public static IEnumerator Init()
    {
        while (Global.userData.guide != 0)
            yield return null;

        if (PearlController.Instance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("MapGold/Shanbei");
            yield return request;
            Instance = Object.Instantiate(request.asset as GameObject).GetComponent<PearlController>();
            Instance.name = "Shanbei";
            Instance.transform.SetParent(Global.mainScene);
        }
        Instance.SetMinersStatus();
    }

    private void Awake()
    {
        initPosition = transform.position;
        // The prefab field is replaced by a fresh instance parented to the main camera, so the
        // overlay moves with the view.
        wood = Instantiate(wood);
        _woodAnimator = wood.GetComponent<Animator>();
        _mainCrma = Global.camera.cameraComponent;
        wood.transform.SetParent(_mainCrma.transform);
        woodGold = wood.transform.GetChild(0);
        mWoodGoldHeight = woodGold.localPosition;
        gameObject.transform.position += Vector3.one * 200;
    }

    private void Start()
    {
        EventCenter.AddListener("CameraStatus", OnChangeGameCameareStatus);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("CameraStatus", OnChangeGameCameareStatus);
        Instance = null;
    }

    private void SetWoodActive(CameraStatus status)
    {
        if (CanNotStart())
            return;

        bool mapGoldWoodActive = status == CameraStatus.ToMapGold || status == CameraStatus.MapGold;

        bool b = mapGoldWoodActive && !Global.isFindingNewIsland; 

        wood.SetActive(b);
    }

    private void OnChangeGameCameareStatus(object obj = null)
    {
        CameraStatus status = (CameraStatus)obj;
        SetWoodActive(status);
    }

    private void Update()
    {
        ActiveMinersWork();
    }

    private void ActiveMinersWork()
    {
        if (CanNotStart())
            return;
        // Runs on one frame in 40. It changes particles and sound only when the digging state
        // differs from what is playing.
        if (Time.frameCount % 40 != 0)
            return;
        // Digging means the current amount is below the cap, the level is above zero and the
        // camera is on the gold map.
        bool is_digging = UIMapGold.MapGoldData.curMoney < UIMapGold.MapGoldData.maxGold && UIMapGold.MapGoldData.levelNow > 0 && Global.camera.status == CameraStatus.MapGold;
        
        if (is_digging && !particle.isPlaying)
        {
            particle.Play();
            // Any earlier loop is stopped before a new one is started and its id stored.
            AudioPlayer.Instance.Stop(ID_digging);
            ID_digging = AudioPlayer.Instance.Play(new AudioParms("Digging.mp3").Loop(), null);
        }
        if (!is_digging && particle.isPlaying)
        {
            particle.Stop();
            AudioPlayer.Instance.Stop(ID_digging);
        }
    }

    public void ShowPearl(bool show)
    {
        transform.GetChild(0).gameObject.SetActive(show);
    }

    private void SetMinersWork(bool isWork)
    {
        foreach (var miner in miners)
        {
            miner.SetMinerActive(isWork);
        }
    }

    public void SetMinersStatus()
    {
        if (!MapGoldData.isDataBack)
            return;

        foreach (var miner in miners)
        {

            miner.SetWorkStatus(UIMapGold.MapGoldData.curMoney < UIMapGold.MapGoldData.maxGold && UIMapGold.MapGoldData.levelNow != 0);
        }
    }

    public void PlayMinersLevelUp()
    {
        AudioPlayer.Play("UpgradeBuy.mp3");
        EventCenter.Invoke("StarFly", transform.GetChild(0).position + Vector3.up * 0.02f);
        foreach (var miner in miners)
        {
            miner.PlayLevelUpParticle();
        }
    }

    private bool CanNotStart()
    {
        // The transitions, the wood toggle and the digging check all stop here until the gold data
        // has arrived and the object is active.
        if (!MapGoldData.isDataBack || !gameObject.activeInHierarchy)
            return true;
        return false;
    }

}
