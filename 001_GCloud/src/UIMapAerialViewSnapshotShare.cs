/*
 * A panel that frames a map RectTransform for a photo and shares it. Show saves the map's scale
 * and position, then tweens the map into _rtMapRootPlaceHolder. Either share button captures the
 * screen area under _rtPhotoSizePlaceHolder at the end of a frame, writes it as a PNG to the path
 * from FriendsController.GetSaveFilePath, and then starts the share. The share callback shows a
 * tip on success and closes the panel. Closing restores the map and calls the Show callback once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.IO;
using System.Collections;
using DG.Tweening;

internal class UIMapAerialViewSnapshotShare : MonoBehaviour
{
    /// <summary>
    /// The same share type is passed to GetSaveFilePath and to both share calls.
    /// </summary>
    private const TencentShareType MapShareType = TencentShareType.MapAerialView;

    [SerializeField]
    private Button _buttonClose;
    [SerializeField]
    private RectTransform _rtMapRootPlaceHolder;
    [SerializeField]
    private RectTransform _rtPhotoSizePlaceHolder;
    [SerializeField]
    private Button _buttonShareToFriend;
    [SerializeField]
    private Button _buttonShareToMoments;
    [SerializeField]
    private Text _textShareToFriendLabel;
    [SerializeField]
    private Text _textShareToMomentsLabel;
    [SerializeField]
    private Image _imageShareToFriendIcon;
    [SerializeField]
    private Image _imageShareToMomentsIcon;
    [SerializeField]
    private HeadImage _headImage;
    [SerializeField]
    private UnityEngine.UI.Text _textUserName;
    [SerializeField]
    private Sprite _qqSprite;
    [SerializeField]
	private Sprite _wxSprite;

    [SerializeField]
    private UnityEngine.Sprite _qqBg;

    [SerializeField]
    private UnityEngine.Sprite _wxBg;
    
    [SerializeField]
    private UnityEngine.Sprite _qqFlag;

    [SerializeField]
    private UnityEngine.Sprite _wxFlag;


    /// <summary>
    /// Set by Show, called once and cleared on close.
    /// </summary>
    private Action _onSnapshotPanelGoBack;
    /// <summary>
    /// Map root scale and anchored position saved by Show before its tweens start, so close
    /// restores the pre-Show layout even if a tween is still running.
    /// </summary>
    private Vector2 _storedMapScale, _storedMapPosition;
    private RectTransform _currentTarget;

    private void Awake()
    {
        MapUtil.AddButtonClickListenerSafe(_buttonClose, OnButtonCloseClick);
        MapUtil.AddButtonClickListenerSafe(_buttonShareToFriend, OnButtonShareToFriendClick);
        MapUtil.AddButtonClickListenerSafe(_buttonShareToMoments, OnButtonShareToMomentsClick);
        // Both share buttons are hidden when Global.IsHideShareEntry is true.
        MapUtil.SetGameObjectActiveStateSafe(!Global.IsHideShareEntry, _buttonShareToFriend.gameObject);
        MapUtil.SetGameObjectActiveStateSafe(!Global.IsHideShareEntry, _buttonShareToMoments.gameObject);
        MapUtil.SetTextSafe(_textShareToFriendLabel, Language.GetText("UI.CameraPhoto.friend"));

		// When loginType equals 3 the _qq sprites and the qq label are used; any other value uses
		// the _wx ones. Both branches set the same ShadowBlue effect.
		if (Global.loginType == 3)
		{
			this._imageShareToMomentsIcon.sprite = this._qqSprite;
			this._imageShareToMomentsIcon.SetNativeSize();

            this._imageShareToFriendIcon.sprite = this._qqFlag;
			this._imageShareToFriendIcon.SetNativeSize();



            this._buttonShareToMoments.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = _qqBg;
            this._buttonShareToFriend.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = _qqBg;

            _textShareToFriendLabel.GetComponent<Language>().SetEffectType(Language.TextEffectType.ShadowBlue);
            _textShareToMomentsLabel.GetComponent<Language>().SetEffectType(Language.TextEffectType.ShadowBlue);

            this._textShareToMomentsLabel.text = Language.GetText("UI.CameraPhoto.qq");
        }
        else
        {
            this._imageShareToMomentsIcon.sprite = this._wxSprite;
            this._imageShareToMomentsIcon.SetNativeSize();

            this._imageShareToFriendIcon.sprite = this._wxFlag;
			this._imageShareToFriendIcon.SetNativeSize();

            this._buttonShareToMoments.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = _wxBg;
            this._buttonShareToFriend.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = _wxBg;

            _textShareToFriendLabel.GetComponent<Language>().SetEffectType(Language.TextEffectType.ShadowBlue);
            _textShareToMomentsLabel.GetComponent<Language>().SetEffectType(Language.TextEffectType.ShadowBlue);

            this._textShareToMomentsLabel.text = Language.GetText("UI.CameraPhoto.wx");
        }



        _headImage.SetHead(Global.userData.head, Global.userData.headUrl);
        // The nickname is passed through Utils.ShortenNick with a limit of 8.
        MapUtil.SetTextSafe(_textUserName, Utils.ShortenNick(Global.userData.nick, 8));
    }

    private void OnDestroy()
    {
        MapUtil.RemoveButtonClickListenerSafe(_buttonClose, OnButtonCloseClick);
        MapUtil.RemoveButtonClickListenerSafe(_buttonShareToFriend, OnButtonShareToFriendClick);
        MapUtil.RemoveButtonClickListenerSafe(_buttonShareToMoments, OnButtonShareToMomentsClick);
    }

    private void OnButtonCloseClick()
    {
        // Restores the map only if Show ran since the last close; nulling the field means a second
        // close skips the restore.
        if (_currentTarget != null)
        {
            _currentTarget.localScale = _storedMapScale;
            _currentTarget.anchoredPosition = _storedMapPosition;
            _currentTarget = null;
        }
        MapUtil.SetGameObjectActiveStateSafe(false, gameObject);
        if (_onSnapshotPanelGoBack != null)
        {
            _onSnapshotPanelGoBack();
            _onSnapshotPanelGoBack = null;
        }
    }

    private void OnButtonShareToFriendClick()
    {
        // The friend button shares through SharePhotoSession and the moments button through
        // ShareFriend; both share only after the capture coroutine has written the file.
        this.StartCoroutine(ShareToFriendInCoroutine(() => {
            FriendsController.GetInstance().SharePhotoSession(MapShareType, OnShareTencentCallBack);
        }));
    }

    private void OnButtonShareToMomentsClick()
    {
        this.StartCoroutine(ShareToFriendInCoroutine(() => {
            FriendsController.GetInstance().ShareFriend(MapShareType, OnShareTencentCallBack);
        }));
    }

    /// <summary>
    /// Handles both share paths. The panel closes whether or not the share succeeded, and the
    /// 2-second tip appears only on success.
    /// </summary>
    private void OnShareTencentCallBack(FriendShareResult result)
    {
        if (result.IsSucc)
        {
            TopTip.Show(Language.GetText("Tencent.share.Succ"), 2);
        }
        OnButtonCloseClick();
    }

    private IEnumerator ShareToFriendInCoroutine(System.Action onCaptureScreenComplete)
    {
        Vector2 minPoint, maxPoint;
        // The placeholder's rect corners go from local space to world space to screen pixels, and
        // they bound the area that is read.
        minPoint = Global.uiCamera.WorldToScreenPoint(_rtPhotoSizePlaceHolder.TransformPoint(_rtPhotoSizePlaceHolder.rect.min));
        maxPoint = Global.uiCamera.WorldToScreenPoint(_rtPhotoSizePlaceHolder.TransformPoint(_rtPhotoSizePlaceHolder.rect.max));
        Texture2D textureScreen = new Texture2D(Mathf.CeilToInt(maxPoint.x - minPoint.x),  Mathf.FloorToInt(maxPoint.y - minPoint.y), TextureFormat.RGB24, false);
        // ReadPixels needs the finished frame, so the read waits for end of frame; the pixels are
        // copied to the texture's origin.
        yield return new WaitForEndOfFrame();
        textureScreen.ReadPixels(new UnityEngine.Rect(minPoint.x, minPoint.y, maxPoint.x - minPoint.x, maxPoint.y - minPoint.y), 0, 0);
        textureScreen.Apply();

        // Encoding, writing the file and starting the share run on separate frames.
        yield return null;

        byte[] imagebytes = textureScreen.EncodeToPNG();
        string filePath = FriendsController.GetInstance().GetSaveFilePath(false, MapShareType);
        File.WriteAllBytes(filePath, imagebytes);

        yield return null;

        onCaptureScreenComplete();
    }

    public void Show(RectTransform mapRoot, Action onSnapshotPanelGoBack)
    {
        _onSnapshotPanelGoBack = onSnapshotPanelGoBack;
        _currentTarget = mapRoot;
        _storedMapScale = _currentTarget.localScale;
        _storedMapPosition = _currentTarget.anchoredPosition;
        // Stops tweens already running on the map without completing them, so the new moves start
        // from its current state.
        DOTween.Kill(_currentTarget, false);
        _currentTarget.DOAnchorPos(_rtMapRootPlaceHolder.anchoredPosition, 0.1f).SetDelay(0.15f);
        // Scale maps the map's rect onto the placeholder per axis; for example, a 400x300
        // placeholder and an 800x600 map give 0.5, 0.5. Both tweens take 0.1 s after a 0.15 s
        // delay.
        _currentTarget.DOScale(new Vector2(
            _rtMapRootPlaceHolder.rect.size.x / mapRoot.rect.width,
            _rtMapRootPlaceHolder.rect.size.y / mapRoot.rect.height), 0.1f).SetDelay(0.15f);
    }
}
