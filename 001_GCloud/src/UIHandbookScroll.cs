/*
 * Runs the handbook window. Opening fades in a mask and starts a coroutine that checks each frame
 * whether the image manager's pages are filled, then shows the page and plays the show animation.
 * If the pages are not filled within about five seconds, it closes the window instead. Closing
 * plays a hide animation before the base close removes the window. The page buttons change one
 * page index that drives the button visibility, the title and the image manager. Sharing renders a
 * watermarked copy of the current page into a PNG file through a temporary camera and hands it to
 * the friends controller.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIHandbookScroll: UIWin {
    [SerializeField]
    private Image mask;
    [SerializeField]
    private GameObject waterMark;
    [SerializeField]
    private GameObject container;
    [SerializeField]
    private GameObject btnPre;
    [SerializeField]
    private GameObject btnNext;
    [SerializeField]
    private HandbookImgMgr imgMgr;
    [SerializeField]
    private Animator anim;
    [SerializeField]
    private float showAnimDuration;
    [SerializeField]
    private float hideAnimDuration;
    [SerializeField]
    private Animator[] btnAnims = new Animator[5];
    [SerializeField]
    private Image _shareLIcon;
    [SerializeField]
    private Image _shareRIcon;
    [SerializeField]
    private Sprite QQ;
    [SerializeField]
    private Sprite QQIcon;
    [SerializeField]
    private Sprite WC;
    [SerializeField]
    private Sprite WCIcon;
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text shareRText;
    [SerializeField]
    private Text schedule;

    private int _page;

    protected override void OnStart() {
        GetComponent<Canvas>().sortingLayerName = "UI";
        CoroutineProxy.Start(HandbookMgr.Instance.LoadAB(imgMgr.OnLoadABCallBack));
        waterMark.SetActive(false);
        // A loginType of 3 picks the QQ sprites and share text, and any other value picks the WC
        // ones.
        _shareLIcon.sprite = Global.loginType == 3 ? QQ : WC;
        _shareLIcon.SetNativeSize();
        _shareRIcon.sprite = Global.loginType == 3 ? QQIcon : WCIcon;
        _shareRIcon.SetNativeSize();
        shareRText.text = Language.GetText(Global.loginType == 3 ? "UI.Handbook.shareQQ" : "UI.Handbook.shareWC");
    }
    /// <summary>
    /// Write-only switch applied to every entry of btnAnims, so each slot must hold an animator.
    /// </summary>
    bool btnAnimsEnable {
        set {
            for (int i = 0; i < btnAnims.Length; i++) {
                btnAnims[i].enabled = value;
            }
        }
    }

    IEnumerator ShowAnimation() {
        Global.locked = true;
        float timeout = 0;
        Global.loadingActive = true;
        // The timeout adds up frame time, so more than 5 seconds without filled pages ends in
        // CloseByAccident.
        while (!imgMgr.IsPagesFilled) {
            yield return null;
            timeout += Time.deltaTime;
            if(timeout > 5) {
                CloseByAccident();
                Global.loadingActive = false;
                yield break;
            }
        }
        Global.loadingActive = false;
        container.SetActive(true);
        imgMgr.Show(_page);
        // The button animators stay off while the window animator plays "show", and are turned
        // back on after showAnimDuration.
        btnAnimsEnable = false;
        anim.enabled = true;
        anim.SetTrigger("show");
        yield return new WaitForSeconds(showAnimDuration);
        anim.enabled = false;
        btnAnimsEnable = true;
        Global.locked = false;
    }

    #region override
    /// <summary>
    /// Reports a bad network, hides any open popup, and asks the event center to close this window
    /// by its game object's name.
    /// </summary>
    private void CloseByAccident() {
        NetUtils.BadNetwork();
        if (null != _popup) {
            CoroutineProxy.Start(_popup.Hide());
        }
        BackInfo back = new BackInfo(_gameObject.name);
        EventCenter.Invoke("CloseWindow", back);
    }

    protected override void OnOpen(object openParams) {
        AudioPlayer.Play("HandbookOpen.mp3");
        // openParams must be a boxed int, or the cast throws.
        _page = (int)openParams;
        SetBtnActiveAndTitle();
        container.SetActive(false);
        // Stops a fade that is still running from an earlier open or close, so the new fade starts
        // from full transparency.
        DOTween.Kill(mask);
        mask.color = new Color(0, 0, 0, 0);
        mask.DOFade(0.7f, 0.3f);
        schedule.text = string.Format("{0}/{1}", HandbookMgr.Instance.LightenNum, Global.userData.maxIslandId);
        CoroutineProxy.Start(ShowAnimation());
    }
    public void OnBtnCloseClick() {
        Close();
    }

    IEnumerator HideAnimation() {
        Global.locked = true;
        AudioPlayer.Play("HandbookClose.mp3");
        anim.enabled = true;
        anim.SetTrigger("hide");
        mask.DOFade(0, 0.3f);
        yield return new WaitForSeconds(hideAnimDuration);
        anim.enabled = false;
        container.SetActive(false);
        // base.Close(null) is the close that actually removes the window; the override below only
        // starts this animation.
        base.Close(null);
        Global.locked = false;
    }

    /// <summary>
    /// Starts the hide animation instead of closing at once.
    /// </summary>
    public override void Close(object msg) {
        StartCoroutine(HideAnimation());
    }
    #endregion

    #region btn events
    public void OnBtnPreviousClick() {
        // The index stays in range only because SetBtnActiveAndTitle hides the button at each end.
        _page--;
        SetBtnActiveAndTitle();
        imgMgr.MoveContent(_page);
    }
    public void OnBtnNextClick() {
        _page++;
        SetBtnActiveAndTitle();
        imgMgr.MoveContent(_page);
    }

    void SetBtnActiveAndTitle() {
        btnPre.SetActive(_page > 0);
        // Pages hold 7 islands each. For example, a maxIslandId of 15 gives (15-1)/7 = 2, so the
        // pages are 0 to 2 and Next is hidden on page 2. A maxIslandId of 7 gives 0, a single
        // page.
        btnNext.SetActive(_page < (Global.userData.maxIslandId - 1) / 7);
        // Page 2 looks up "UI.Handbook.title2".
        title.text = Language.GetText(string.Format("UI.Handbook.title{0}", _page));
    }
    public void OnBtnShareLClick() {
        StartCoroutine(Share(false));
    }

    public void OnBtnShareRClick() {
        StartCoroutine(Share(true));
    }

    IEnumerator Share(bool toAll) {
        // The temporary camera clears only depth and drives a screen-space canvas that holds a
        // copy of the current page plus a watermark copy.
        Camera cam = new GameObject().AddComponent<Camera>();
        cam.clearFlags = CameraClearFlags.Depth;
        cam.orthographic = true;
        cam.depth = -1;
        cam.transform.position = Vector3.up * 500;
        Canvas canvas = new GameObject().AddComponent<Canvas>();
        canvas.transform.SetParent(cam.transform, false);
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = cam;
        Transform t = Instantiate(imgMgr.CurPage).transform;
        t.SetParent(canvas.transform, false);
        (t as RectTransform).anchoredPosition = Vector2.zero;
        UIHandbookWartermark wartermark = Instantiate(waterMark).GetComponent<UIHandbookWartermark>();
        wartermark.transform.SetParent(t, false);
        wartermark.Show();
        // The output image is a fixed 452 by 715.
        RenderTexture rt = new RenderTexture(452, 715, 0, RenderTextureFormat.ARGB32);
        cam.targetTexture = rt;
        cam.Render();
        yield return new WaitForEndOfFrame();
        // ReadPixels reads from RenderTexture.active, so rt must be made active first.
        RenderTexture.active = rt;
        Rect rect = new Rect(0, 0, rt.width, rt.height);
        // RGB24 drops the alpha channel from the PNG.
        Texture2D tex = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);
        tex.ReadPixels(rect, 0, 0);
        tex.Apply();
        byte[] bytes = tex.EncodeToPNG();
        string path = FriendsController.GetInstance().GetSaveFilePath(false, TencentShareType.HandBook);
        System.IO.File.WriteAllBytes(path, bytes);
        // The target texture and the active texture are cleared before rt is destroyed.
        cam.targetTexture = null;
        RenderTexture.active = null;
        Destroy(tex);
        Destroy(rt);
        Destroy(cam.gameObject);
        // The right button (true) calls ShareFriend, and the left button calls SharePhotoSession.
        if (toAll) {
            FriendsController.GetInstance().ShareFriend(TencentShareType.HandBook, ShareCallBack);
        }
        else {
            FriendsController.GetInstance().SharePhotoSession(TencentShareType.HandBook, ShareCallBack);
        }
    }

    private void ShareCallBack(FriendShareResult result) {

    }
    #endregion
}
