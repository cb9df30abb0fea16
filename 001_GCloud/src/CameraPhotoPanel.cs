/*
 * Renders a share card with its own camera, crops the photo area to a PNG file and passes it to
 * FriendsController for sharing to friends or to a feed. Show stores the share type, callback and
 * payload in static fields, then a coroutine creates the panel if needed, loads the background
 * photo, shows the canvases and fills in the parts for that share type. The share buttons capture
 * first and share second; the share callback forwards the result to the stored callback, clears it
 * and destroys the panel. Closing sends a cancel result along the same path.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CameraPhotoPanel : MonoBehaviour
{
    /// <summary>
    /// Set by Initialize and used by the static methods to reach the created panel.
    /// </summary>
    static CameraPhotoPanel mInstance;
    public Camera mCamera;

    public GameObject mPhotoCanvas;
    public GameObject mBtnCanvas;

    /// <summary>
    /// 分享朋友
    /// </summary>
    public Button mShareFriendBtn;
    /// <summary>
    /// 分享朋友圈
    /// </summary>
    public Button mShareAllBtn;
    
    public Button mCloseBtn1;

    public Image mShareSprite;
    public Image mShareFriendSprite;

    public Language mShareFriendLanguage;
    public Language mShareAllLanguage;

    public RawImage mPhotoBg;
    public RawImage imageCap;

    /// <summary>
    /// Borrowed from the temporary pool for each capture and released before the capture ends.
    /// </summary>
    RenderTexture mTempTex;    
    Texture2D texCapture;
    public HeadImage mHeadImage;

    public Text myName;
    public HeadImage mHeadImage2;
    public GameObject Head1;
    public GameObject Head2;
    public GameObject mPuzzleObj;
    public GameObject mBeyondObj;
    public Sprite qqSprite;
    public Sprite wxSprite;

    public Sprite qqBg;
    public Sprite wxBg;

    public Sprite qqFlag;
    public Sprite wxFlag;

    Vector3 normalHeadPos;
    Vector3 commonHeadPos;

    /// <summary>
    /// Reference layout width, used to scale UI units to screen pixels; a 1280-pixel-wide screen
    /// gives a factor of 2.
    /// </summary>
    int realWidth = 640;
    string filePath;
    bool isSidePhoto=false;
    float imageScaleX;
    RectTransform imageRect;

    /// <summary>
    /// Kept static so OnDestroy can unload the prefab request that created this panel.
    /// </summary>
    private static GameAssetRequest request = null;

    /// <summary>
    /// These statics are set by Show before the panel exists and are read once Initialize has
    /// finished.
    /// </summary>
    private static ShareCallback OnShareResoult;
    private static TencentShareType mShareType;
    private static object dataObj;

    // Use this for initialization
    void Awake()
    {
        // Low depth keeps the photo camera behind other cameras until SetCamera raises it for a
        // side photo.
        mCamera.depth =-10;
        mPhotoCanvas.gameObject.SetActive(false);
        mBtnCanvas.gameObject.SetActive(false);
        mPuzzleObj.SetActive(false);
        mBeyondObj.SetActive(false);
        normalHeadPos = new Vector3(-244, 267, 0);
        commonHeadPos = new Vector3(-236, -207, 0);
        mCamera.gameObject.SetActive(true);
        mShareFriendBtn.onClick.AddListener(OnShareToFriend);
        mShareAllBtn.onClick.AddListener(OnShareToAll);
        mCloseBtn1.onClick.AddListener(OnClose);
        // Cached for the crop rectangle in CaptureScreen.
        imageRect = imageCap.gameObject.GetComponent<RectTransform>();
        imageScaleX = imageCap.transform.localScale.x;

        mShareFriendLanguage.gameObject.GetComponent<Text>().text = Language.GetText("UI.CameraPhoto.friend");
        // QQ logins get the QQ sprites and text; every other login type gets the WeChat set.
        if (Global.loginType == LoginType.QQ)
        {
            mShareSprite.sprite = qqSprite;
            mShareSprite.SetNativeSize();
            mShareFriendSprite.sprite = qqFlag;
            mShareFriendSprite.SetNativeSize();
            mShareFriendLanguage.SetEffectType(Language.TextEffectType.ShadowBlue);
            mShareAllLanguage.SetEffectType(Language.TextEffectType.ShadowBlue);
            mShareAllLanguage.gameObject.GetComponent<Text>().text = Language.GetText("UI.CameraPhoto.qq");
        }
        else
        {
            mShareSprite.sprite = wxSprite;
            mShareSprite.SetNativeSize();
            mShareFriendSprite.sprite = wxFlag;
            mShareFriendSprite.SetNativeSize();
            mShareFriendLanguage.SetEffectType(Language.TextEffectType.ShadowBlue);
            mShareAllLanguage.SetEffectType(Language.TextEffectType.ShadowBlue);
            mShareAllLanguage.gameObject.GetComponent<Text>().text = Language.GetText("UI.CameraPhoto.wx");
        }
        mHeadImage.SetHead(Global.userData.head, Global.userData.headUrl, null);
        myName.text = Utils.ShortenNick(Global.userData.nick,8);

        Head2.gameObject.SetActive(false);
    }

    void LoadSharePhoto()
    {
        // Registers the panel with the window system, so a back action runs OnClose.
        BackInfo info = new BackInfo(name);
        info.close = OnClose;
        EventCenter.Invoke("WindowChange", info);
        // The photo comes back as a TextAsset holding encoded image bytes; LoadImage resizes the
        // 2x2 placeholder to the image's size and marks it non-readable.
        object photo=FriendsController.GetInstance().GetSharePhoto(mShareType);
        TextAsset asset = photo as TextAsset;
        Texture2D tex2D = new Texture2D(2, 2);
        tex2D.LoadImage(asset.bytes, true);
        mPhotoBg.texture = tex2D;

        // The bytes are already decoded into tex2D, so the asset can be unloaded.
        ResourcePatchMgr.Instance.UnLoad(asset);
    }

    public static void Show(TencentShareType type, ShareCallback OnResoult, object obj = null)
    {
        OnShareResoult = OnResoult;
        mShareType = type;
        dataObj = obj;
        // Cleared again in Hide.
        Global.maskActive = true;
        CoroutineProxy.Start(ShowInterna());
    }

    static IEnumerator ShowInterna()
    {
        // Initialize must finish before mInstance is used; the photo is loaded before the canvases
        // become visible.
        yield return Initialize();
        mInstance.LoadSharePhoto();
        mInstance.ShowCanvnas();
        mInstance.ShowShareInfo();
    }

    IEnumerator SetCamera()
    {
        mCamera.depth = (isSidePhoto ? 10 : -10);
        if (isSidePhoto)
        {
            yield return CaptureScreen(false);
        }
    }

    void ShowShareInfo()
    {
        Head1.transform.localPosition = normalHeadPos;

        // Only some share types change the card. Damaged, Defensed and Destroyed require dataObj
        // to be an IslandData, or the cast fails.
        switch (mShareType)
        {
            case TencentShareType.Damaged:
            case TencentShareType.Defensed:
            case TencentShareType.Destroyed:
                Head1.gameObject.SetActive(true);
                Head2.gameObject.SetActive(true);
                IslandData ik = (IslandData)dataObj;
                mHeadImage2.SetHead(ik.head, ik.headUrl, null);
                break;
            case TencentShareType.KillBoss:
            case TencentShareType.HelpKillBoss:
                break;
            case TencentShareType.WantedIn:
            case TencentShareType.WantedOrder:
                break;
            case TencentShareType.Lottery:
                break;
            case TencentShareType.WheelShare:
                Head1.gameObject.SetActive(true);
                // Wheel shares move the player head from normalHeadPos to commonHeadPos.
                Head1.transform.localPosition = commonHeadPos;
                break;
            case TencentShareType.StealNoCk:
            case TencentShareType.StealCK:
                break;
            case TencentShareType.PuzzleFinish:
            case TencentShareType.PuzzleOnline:
                mPuzzleObj.SetActive(true);
                mPuzzleObj.GetComponent<PhotoPuzzle>().Show(dataObj, mShareType);
                break;
            case TencentShareType.FindIsland:
                break;
            case TencentShareType.BeyondFriend:
                mBeyondObj.SetActive(true);
                mBeyondObj.GetComponent<PhotoBeyondFriend>().Show(dataObj);
                break;
            case TencentShareType.UnionReward:
                break;
        }

        // Runs after the card content is set, so a side-photo capture sees the finished layout.
        StartCoroutine(SetCamera());
    }

    static IEnumerator Initialize()
    {
        if (mInstance == null)
        {
            // Held while the prefab loads asynchronously and released once the panel exists.
            Global.locked = true;

            request = GameAssets.LoadAsync<GameObject>("CameraPhoto/CameraPhotoPanel");
            yield return request;

            var asset = request.asset as GameObject;
            GameObject obj = GameObject.Instantiate(asset) as GameObject;
            // The class name becomes the object name, which BackInfo(name) passes to the window
            // events.
            obj.name = typeof(CameraPhotoPanel).ToString();
            mInstance = obj.GetComponent<CameraPhotoPanel>();

            Global.locked = false;
        }
    }

    void ShowCanvnas()
    {
        mCamera.gameObject.SetActive(true);
        mPhotoCanvas.gameObject.SetActive(true);
        mBtnCanvas.gameObject.SetActive(true);
    }

    void HideCanvnas()
    {
        mCamera.gameObject.SetActive(false);
        mPhotoCanvas.gameObject.SetActive(false);
        mBtnCanvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// 保存图片
    /// </summary>
    void OnSavePhoto()
    {
        StartCoroutine(CaptureScreen());
    }

    /// <summary>
    /// 分享好友
    /// </summary>
    void OnShareToFriend()
    {
        StartCoroutine(ShareToFriend());
    }

    IEnumerator ShareToFriend()
    {
        // This path waits for the end of the frame before capturing, while ShareToAll captures at
        // once.
        yield return new WaitForEndOfFrame();
        yield return CaptureScreen();
        // Called only after CaptureScreen has written the PNG file.
        FriendsController.GetInstance().ShareFriend(mShareType, OnShareTencentCallBack);
    }

    /// <summary>
    /// 分享朋友圈
    /// </summary>
    void OnShareToAll()
    {        
        StartCoroutine(ShareToAll());
    }

    IEnumerator ShareToAll()
    {
        yield return CaptureScreen();
        FriendsController.GetInstance().SharePhotoSession(mShareType, OnShareTencentCallBack);
    }

    void OnShareTencentCallBack(FriendShareResult result)
    {
        if (OnShareResoult != null)
        {
            OnShareResoult(result);
        }

        // Cleared so the caller is notified only once, even if OnClose runs after a share.
        OnShareResoult = null;
        // Started through CoroutineProxy because Hide destroys this object, which would stop its
        // own coroutines.
        CoroutineProxy.Start(Hide());
    }

    IEnumerator Hide()
    {
        Global.maskActive = false;
        yield return new WaitForEndOfFrame();
        if (mInstance != null)
        {
            mInstance.HideCanvnas();
            mShareType = TencentShareType.None;
            Destroy(gameObject);
        }
    }

    IEnumerator CaptureScreen(bool isSave = false)
    {
        
        // The camera renders by hand into a screen-sized texture, so the card is captured without
        // showing it on screen.
        mTempTex = RenderTexture.GetTemporary(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
        mCamera.targetTexture = mTempTex;
        mCamera.Render();
        
        // The crop is the imageCap area in screen pixels. On 1280x720 with a 400x300 image at
        // scale 1 and position 0, shareratio is 2 and the image is 800x600. newX is 640-400+1=241
        // and newY is (720-600)/2=60, so the crop is 801x600. imageScaleX scales the height too.
        float shareratio = Screen.width * 1f / realWidth;
        float imgRatio = imageRect.sizeDelta.x * 1f / imageRect.sizeDelta.y;        

        float imgHeight = imageRect.sizeDelta.y * imageScaleX * shareratio;
        float imgWidth = imgHeight * 1 * imgRatio;

        float newX = Screen.width * 1f / 2 - imgWidth / 2 + imageCap.transform.localPosition.x * shareratio+1;
        float newY = (Screen.height - imgHeight) / 2 + imageCap.transform.localPosition.y * shareratio;
        int newWidth = (int)(imgWidth+1);
        int newHeight = (int)imgHeight;

        texCapture = new Texture2D(newWidth, newHeight, TextureFormat.RGB24, false);
        RenderTexture.active = mTempTex;
        // ReadPixels reads from RenderTexture.active, so the temporary texture must be made active
        // first. Apply then uploads the pixels before encoding.
        texCapture.ReadPixels(new Rect(newX, newY, newWidth, newHeight), 0, 0, false);
        texCapture.Apply();
        var bytes = texCapture.EncodeToPNG();
        // The path depends on whether this is a save or a share, and on the share type.
        filePath = FriendsController.GetInstance().GetSaveFilePath(isSave, mShareType);
        System.IO.File.WriteAllBytes(filePath, bytes);
        // Detaching the camera before releasing the texture keeps it from rendering into a
        // released target.
        mCamera.targetTexture = null;
        RenderTexture.ReleaseTemporary(mTempTex);
        yield return new WaitForEndOfFrame();
    }


    void OnClose()
    {
        // Does nothing when no panel has been created.
        if (mInstance == null)
        {
            return;
        }
        FriendShareResult result = new FriendShareResult();
        result.IsSucc = false;
        // A cancel goes through the normal share callback, so the caller learns of it and the
        // panel hides.
        result.Flag = ShareResultFlag.Cancel;
        OnShareTencentCallBack(result);

        BackInfo info = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", info);
        EventCenter.Invoke("UnionShowGetFoodReward", false);
    }

    void OnDestroy()
    {
        // Unloads the prefab request that Initialize started.
        request.Unload();

        // The photo texture was made at runtime in LoadSharePhoto and is destroyed here along with
        // the panel.
        if (mPhotoBg.texture != null)
        {
            DestroyImmediate(mPhotoBg.texture);
        }
    }
}
