/*
 * Runs a full-screen photo panel over the island camera view, plays its intro animation, lets the
 * player cycle frame images, then saves a screenshot as a PNG and hands it to FriendsController
 * for sharing. Show stores the result callback and share type in static fields, because the panel
 * instance may not exist yet. It then hides the main UI, switches the camera, loads the prefab
 * once through Initialize, and starts ShowKuang, which plays the skeleton animations and reveals
 * the buttons in steps. A share result or OnClose both go through OnShareTencentCallBack, which
 * fires the stored callback once, restores the main UI and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class CaptureIslandPanel : MonoBehaviour
{
    private static CaptureIslandPanel mInstance;

    public Button mShareFriendBtn;
    public Button mShareAllBtn;
    public Button mCloseBtn1;
    public Button mKuangBtn;

    public Language mShareFriendLanguage;
    public Language mShareAllLanguage;

    public Transform cameraKuang;
    public Transform cameraPhoto;
    public GameObject cameraBtnObj;
    public GameObject logoImage;
    public Spine.Unity.SkeletonGraphic Kuangkeleton;
    public Spine.Unity.SkeletonGraphic PaizhaoSkeleton;
    public RectTransform Kuang1;
    int currentKuangIndex = 0;
    public Image[] KuangArray;
    int movePos = 2800;
    bool isKuangChangeing;

    Image mKuangBtnImage;
    private Vector2 KuangEndPos;

    public Sprite qqBg;
    public Sprite wxBg;
   
   
    private RenderTexture mTempTex = null;
    private Texture2D texCapture = null;
    private string filePath;
    private float imageScaleX;
    private RectTransform imageRect;
    private static GameAssetRequest request;

    private static System.Action<FriendShareResult> OnShareResoult = null;

    private static TencentShareType mShareType;
   
    public static bool IsShow;

    Vector3 point1 = new Vector3(1.08f, 1.51f, 0);
    Vector3 point2 = new Vector3(0.66f, 0.95f, 0);
    Vector3 point3 = new Vector3(0.91f, 0.95f, 0);
    Vector3 point5 = new Vector3(0.88f, 0.99f, 0);
    float KuangTime = 0.55f;
    private Vector3 pos;
    private float _percent;
    /// <summary>
    /// Tween driver for the frame slide. The setter never stores its value, so the getter keeps
    /// returning 0 and every tween started from this property runs from 0 to 1.
    /// </summary>
    private float percent
    {
        get { return _percent; }
        set
        {
            // Offset is (1 - curve y) * 700 to the right of KuangEndPos. A curve y of 0 keeps
            // Kuang1 where it started (KuangEndPos + 700), and a y of 1 lands it on KuangEndPos.
            Kuang1.anchoredPosition = KuangEndPos + (Vector2.right - Vector2.right * Bezier.GetPoint(Vector2.zero, point1, point2, point3, Vector2.one, point5, value).y) * 700;
        }
    }


    void Awake()
    {
        mShareFriendBtn.onClick.AddListener(OnShareToFriend);
        mShareAllBtn.onClick.AddListener(OnShareToAll);
        mCloseBtn1.onClick.AddListener(OnClose);
        mKuangBtn.onClick.AddListener(OnKuangBtn);
        mShareFriendLanguage.gameObject.GetComponent<Text>().text = Language.GetText("UI.CameraPhoto.friend");
        // When loginType is 3, the second share button uses qqBg with blue-shadow text; any other
        // value uses wxBg with red-shadow text.
        if (Global.loginType == 3)
        {
            mShareAllBtn.gameObject.GetComponent<Image>().sprite = qqBg;
            mShareAllLanguage.SetEffectType(Language.TextEffectType.ShadowBlue);
            mShareAllLanguage.gameObject.GetComponent<Text>().text = Language.GetText("UI.CameraPhoto.qq");
        }
        else
        {
            mShareAllBtn.gameObject.GetComponent<Image>().sprite = wxBg;
            mShareAllLanguage.SetEffectType(Language.TextEffectType.ShadowRed);
            mShareAllLanguage.gameObject.GetComponent<Text>().text = Language.GetText("UI.CameraPhoto.wx");
        }
        // The frame and all buttons start hidden; ShowKeleton and ShowButton reveal them on a
        // timed sequence.
        cameraKuang.gameObject.SetActive(false);
        mCloseBtn1.gameObject.SetActive(false);
        mKuangBtn.gameObject.SetActive(false);
        mShareAllBtn.gameObject.SetActive(false);
        mShareFriendBtn.gameObject.SetActive(false);
        mKuangBtnImage = mKuangBtn.transform.Find("Image").GetComponent<Image>();
        IsShow = true;
    }

    public static void Show(TencentShareType type, System.Action<FriendShareResult> OnResoult)
    {
        OnShareResoult = OnResoult;
        mShareType = type;
        // The callback and type are kept statically because the panel is created later, inside
        // ShowInterna.
        Global.maskActive = true;

        CoroutineProxy.Start(ShowInterna());
    }

    private static IEnumerator ShowInterna()
    {

        UIMainContext.Instance.SetActive(false, UIMainActiveChannel.CaptureIsland);
        Global.camera.OnCaptureFriendIsland(true);
        // Waits so that mInstance is assigned before it is used below.
        yield return Initialize();
        mInstance.cameraPhoto.localScale = Vector3.one * 2;
        mInstance.ShowKuang();
    }

   
    private void OnKuangBtn()
    {

        // Ignores taps while a slide is running, so one slide finishes before the next starts.
        if (isKuangChangeing)
        {
            return;
        }
        isKuangChangeing = true;
        Vector3 shake = mKuangBtn.transform.localEulerAngles + Vector3.forward * -360;
        mKuangBtnImage.transform.DOLocalRotate(shake, 0.3f, RotateMode.FastBeyond360).SetEase(Ease.OutBack);
        // movePos / 4 is integer division: 2800 / 4 = 700, which matches the 700 factor in the
        // percent setter, so the slide ends exactly 700 units left.
        KuangEndPos = Kuang1.anchoredPosition + new Vector2(-movePos / 4, 0);
        DOTween.To(() => percent, x => percent = x, 1, KuangTime).SetEase(Ease.Linear).OnComplete(() =>
        {
            // Moves the image that just scrolled out 2800 units right, behind the others, then
            // advances the index. With four images, index 3 wraps back to 0.
            Vector2 newPos = KuangArray[currentKuangIndex].rectTransform.anchoredPosition + new Vector2(movePos, 0);
            KuangArray[currentKuangIndex].rectTransform.anchoredPosition = newPos;
            currentKuangIndex++;
            if (currentKuangIndex > KuangArray.Length - 1)
            {
                currentKuangIndex = 0;
            }
            isKuangChangeing = false;
        });
    }

    private void ShowKuang()
    {
       
        // Also registers with the window system so a back action calls OnClose.
        StartCoroutine(ShowKeleton());

        BackInfo info = new BackInfo(this.name);
        info.close = OnClose;
        EventCenter.Invoke("WindowChange", info);

    }

    private IEnumerator ShowKeleton()
    {
        this.PaizhaoSkeleton.gameObject.SetActive(true);
        this.PaizhaoSkeleton.ChangeAnimation("paizhao", false);
        this.Kuangkeleton.gameObject.SetActive(true);
        this.Kuangkeleton.ChangeAnimation("xiangkuang", false);
        // Both animations start together; the frame is shown one frame later, swapped for the
        // photo after 1.25 s, and the buttons appear about 0.2 s after that.
        yield return new WaitForEndOfFrame();
        this.cameraKuang.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.25f);
        this.Kuangkeleton.gameObject.SetActive(false);
        this.cameraPhoto.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.05f);
        this.cameraKuang.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.15f);
        StartCoroutine(ShowButton());
    }

    private IEnumerator ShowButton()
    {
        cameraBtnObj.gameObject.SetActive(true);
        mCloseBtn1.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.05f);
        mShareAllBtn.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.05f);
        mShareFriendBtn.gameObject.SetActive(true);
        mKuangBtn.gameObject.SetActive(true);


        yield return new WaitForSeconds(0.05f);
    }

    private static IEnumerator Initialize()
    {
        // The prefab loads only on the first show; Global.locked is held while it loads and is
        // instantiated.
        if (mInstance == null)
        {
            Global.locked = true;
            request = GameAssets.LoadAsync<GameObject>("CaptureIsland/CaptureIslandPanel");
            yield return request;

            GameObject o = request.asset as GameObject;
            GameObject go = GameObject.Instantiate(o) as GameObject;
            go.name = typeof(CaptureIslandPanel).ToString();
            mInstance = go.GetComponent<CaptureIslandPanel>();
            Global.locked = false;
        }
    }

    void OnShareToFriend()
    {
        StartCoroutine(ShareToFriend());
    }

    private IEnumerator ShareToFriend()
    {

        // Hides the button group and shows the logo before the frame ends, so the captured image
        // has the logo but no buttons.
        ToShare();

        // ReadPixels in CaptureScreenshot needs the finished frame, so capture waits for end of
        // frame.
        yield return new WaitForEndOfFrame();

        yield return CaptureScreenshot();
       

        //设置成功 失败回调
        FriendsController.GetInstance().SharePhotoSession(mShareType, OnShareTencentCallBack);

    }

    private void ToShare()
    {
        cameraBtnObj.gameObject.SetActive(false);
        logoImage.gameObject.SetActive(true);
    }

    private void ResetShare()
    {
        cameraBtnObj.gameObject.SetActive(true);
        logoImage.gameObject.SetActive(false);
    }

    void OnShareToAll()
    {
        // Same capture order as the friend share: hide buttons and show logo, wait for the frame,
        // capture, then share.
        ToShare();
        StartCoroutine(ShareToAll());
    }

    private IEnumerator ShareToAll()
    {
        yield return new WaitForEndOfFrame();

        //图片截屏保存
        yield return CaptureScreenshot();

        //分享
        yield return new WaitForEndOfFrame();
        FriendsController.GetInstance().ShareFriend(mShareType, OnShareTencentCallBack);
    }


    void OnShareTencentCallBack(FriendShareResult result)
    {
        // The callback is cleared after it runs, so a second result or close does not report
        // again.
        if (OnShareResoult != null)
        {
            OnShareResoult(result);
        }
        OnShareResoult = null;

        ResetShare();
        // Started on CoroutineProxy rather than this object, because Hide destroys this panel and
        // a coroutine on a destroyed MonoBehaviour stops.
        CoroutineProxy.Start(Hide());
    }

    private IEnumerator Hide()
    {
        // Main UI, camera, mask and IsShow are restored before the frame wait, even if the
        // instance is already gone.
        UIMainContext.Instance.SetActive(true, UIMainActiveChannel.CaptureIsland);
        Global.camera.OnCaptureFriendIsland(false);
        Global.maskActive = false;
        IsShow = false;
        yield return new WaitForEndOfFrame();
        if (mInstance == null)
        {
            yield break;
        }
        mShareType = TencentShareType.None;
        Destroy(gameObject);
    }

    private IEnumerator CaptureScreenshot()
    {
        // The factors 0 and 1 make the rect cover the whole screen from the origin.
        Rect windowSize = new Rect(Screen.width * 0f, Screen.height * 0f, Screen.width * 1f, Screen.height * 1f);

        // RGB24 without mipmaps; the pixels are written to the PNG file path that
        // FriendsController gives for this share type.
        Texture2D tex = new Texture2D((int)windowSize.width, (int)windowSize.height, TextureFormat.RGB24, false);
        tex.ReadPixels(windowSize, 0, 0);
        tex.Apply();


        byte[] bytes = tex.EncodeToPNG();
        filePath = FriendsController.GetInstance().GetSaveFilePath(false, mShareType);
        System.IO.File.WriteAllBytes(filePath, bytes);
        yield return new WaitForEndOfFrame();
        }
    void OnClose()
    {
        if (mInstance == null)
        {
            return;
        }

        // Closing reports a cancelled, unsuccessful result through the same path as a real share,
        // then tells the window system the panel closed.
        FriendShareResult result = new FriendShareResult();

        result.IsSucc = false;
        result.Flag = ShareResultFlag.Cancel;
        OnShareTencentCallBack(result);
        BackInfo info = new BackInfo(this.name);
        EventCenter.Invoke("CloseWindow", info);
    }

    void OnDestroy()
    {
        // Releases the asset request made in Initialize when the panel is destroyed.
        request.Unload();
    }
}
