/*
 * Shows a nickname in a Text component and decorates it with VIP, sex and privilege icons that it
 * creates at runtime as child objects. Init stores a NickInfo and applies the nickname, VIP state,
 * sex and privilege in that order. The order matters because the privilege icon's position reads
 * the VIP icon's state. ResetWidth shrinks the text's rect to fit its content, dropping trailing
 * words when the text is wider than the width captured in Awake. A click goes through only when
 * the NickInfo allows it, the current user isn't notVIP and a callback is set; it then plays a
 * sound, runs the callback and opens the VIP panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Globalization;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Text))]
public class NickAndIconsUtil : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Starting width from Awake, used as the upper limit when fitting the nickname; ResetWidth
    /// changes sizeDelta but never this field.
    /// </summary>
    float _width;
    /// <summary>
    /// Original text colour, restored whenever the status is not vip.
    /// </summary>
    Color _color;

    [SerializeField]
    public Image head;

    [SerializeField]
    public Image level;

    /// <summary>
    /// Passed to VIPMgr.ShowPanel when a click opens the VIP panel.
    /// </summary>
    [SerializeField]
    public VIPMgr.Source source;

    protected NickInfo _info;
    protected Text _nick;

    /// <summary>
    /// The three icons are created on first use, reused after that, and hidden instead of
    /// destroyed.
    /// </summary>
    Button _vipIcon;
    Image _privilegeIcon;
    Image _sexIcon;

    void Awake()
    {
        _width = ((RectTransform)transform).sizeDelta.x;
        _nick = GetComponent<Text>();
        _color = _nick.color;
    }

    static Color _vipColor = new Color(226f / 255f, 6f / 255f, 6f / 255f);
    public static Color vipColor
    {
        get
        {
            return _vipColor;
        }
    }

    /// <summary>
    /// If Init runs before Unity has called Awake, _nick is still null, so Awake runs here first to
    /// capture the width, the Text and the colour.
    /// </summary>
    public void Init(NickInfo info)
    {
        if (_nick == null)
        {
            Awake();
        }

        _info = info;
        SetNick();
        SetVip();
        SetSex();
        // Must follow SetVip, because the privilege offset depends on whether the VIP icon is
        // active and how wide it is.
        SetPrivilege();
    }

    void SetNick()
    {
        _nick.text = _info.Nick;
        // Text not exactly as wide as the limit is re-fitted. Coroutines cannot
        // start on an inactive object, and OnEnable covers that case.
        if (_nick.preferredWidth != _width && gameObject.activeInHierarchy)
        {
            StartCoroutine(ResetWidth());
        }
    }

    protected virtual void SetVip()
    {
        // Any status other than vip, including overdue, keeps the original colour.
        _nick.color = _info.Vip != VIPStatus.vip ? _color : vipColor;

        if (head != null)
            head.sprite = Global.assets.nickAssets.GetHeadBG(_info.Vip == VIPStatus.vip);

        if (level != null)
            level.sprite = Global.assets.nickAssets.GetLvBG(_info.Vip == VIPStatus.vip);

        SetVipFlag();
    }

    protected void SetVipFlag()
    {
        // The icon is hidden when display is off or the status is notVIP, so an overdue status
        // still shows it.
        if (_info.IsShowVipIcon == false || _info.Vip == VIPStatus.notVIP)
        {
            if (_vipIcon != null)
            {
                _vipIcon.gameObject.SetActive(false);
            }
        }
        else
        {
            Image image;
            if (_vipIcon == null)
            {
                _vipIcon = new GameObject("vip").AddComponent<Button>();
                image = _vipIcon.gameObject.AddComponent<Image>();

                var rt = _vipIcon.transform as RectTransform;
                rt.SetParent(transform, false);
                // With a right-middle anchor and a left pivot, the icon starts at the text's right
                // edge, shifted 8 units left to overlap it.
                rt.anchorMax = new Vector2(1, 0.5f);
                rt.anchorMin = new Vector2(1, 0.5f);
                rt.pivot = new Vector2(0, 0.5f);
                rt.anchoredPosition = Vector2.left * 8f;
            }
            else
            {
                image = _vipIcon.GetComponent<Image>();
            }

            image.sprite = Global.assets.nickAssets.GetIcon(_info.Vip);
            // The flag passed is true only for vip, so overdue gets the other state.
            Utils.SetImageGreyStatus(image, _info.Vip == VIPStatus.vip);
            // The created object has a default size, so it is resized to the sprite.
            image.SetNativeSize();
            _vipIcon.gameObject.SetActive(true);
        }
    }

    void SetSex()
    {
        if (!_info.IsShowSex)
        {
            if (_sexIcon != null)
            {
                _sexIcon.gameObject.SetActive(false);
            }
        }
        else
        {
            if (_sexIcon == null)
            {
                _sexIcon = new GameObject("sex").AddComponent<Image>();
                var rt = _sexIcon.transform as RectTransform;
                rt.SetParent(transform, false);
                // With a left anchor and a right pivot, the icon sits just left of the text with a
                // 4.5-unit gap.
                rt.anchorMax = new Vector2(0, 0.5f);
                rt.anchorMin = new Vector2(0, 0.5f);
                rt.pivot = new Vector2(1, 0.5f);
                rt.anchoredPosition = new Vector2(-4.5f, 0);
            }

            _sexIcon.sprite = Global.assets.nickAssets.GetSexIcon(_info.Sex);
            _sexIcon.SetNativeSize();
            _sexIcon.gameObject.SetActive(true);
        }
    }

    void SetPrivilege()
    {
        if (!_info.IsShowPrivilege || _info.Privilege == QQVipType.none)
        {
            if (_privilegeIcon != null)
            {
                _privilegeIcon.gameObject.SetActive(false);
            }
        }
        else
        {
            RectTransform rt;
            if (_privilegeIcon == null)
            {
                _privilegeIcon = new GameObject("privilege").AddComponent<Image>();
                // Keeps this icon from taking pointer hits.
                _privilegeIcon.raycastTarget = false;
                rt = _privilegeIcon.transform as RectTransform;
                rt.SetParent(transform, false);
                rt.anchorMax = new Vector2(1, 0.5f);
                rt.anchorMin = new Vector2(1, 0.5f);
                rt.pivot = new Vector2(0, 0.5f);
            }
            else
            {
                rt = _privilegeIcon.transform as RectTransform;
            }

            //此处自动适配要注意会员icon那侧的背景图片透明区域值
            rt.anchoredPosition = _vipIcon && _vipIcon.gameObject.activeSelf ? new Vector2(_vipIcon.GetComponent<Image>().preferredWidth - 16, 0) : Vector2.zero;
            _privilegeIcon.sprite = Global.assets.nickAssets.GetPrivilegeIcon(_info.Privilege);
            _privilegeIcon.SetNativeSize();
            _privilegeIcon.gameObject.SetActive(true);
        }
    }

    void OnClick()
    {
        AudioPlayer.Play("UIClick.mp3");
        if (_info.onVipIconClick != null)
        {
            _info.onVipIconClick();
        }
        // Opens the panel after the callback has run.
        VIPMgr.ShowPanel(source);
    }

    void OnEnable()
    {
        // Refits each time the object becomes active, which covers text that was set while it was
        // inactive.
        StartCoroutine(ResetWidth());
    }

    /// <summary>
    /// StartCoroutine needs an active object, so callers should use this only then.
    /// </summary>
    public void ActiveResetWidth()
    {
        StartCoroutine(ResetWidth());
    }

    IEnumerator ResetWidth()
    {
        var nick_t = GetComponent<Text>();
        // Trimming removes a leading space, so the search at 221 can't stop at index 0 on one.
        nick_t.text = nick_t.text.Trim();
        var rt_t = transform as RectTransform;

        // Waits one frame before measuring preferredWidth.
        yield return null;
        //1 从后往前断字确认ui宽度
        if (nick_t.preferredWidth <= _width)
        {
            // Example: a limit of 200 and a text width of 150 give a rect width of 150.
            rt_t.sizeDelta = new Vector2(nick_t.preferredWidth, rt_t.sizeDelta.y);
        }
        else
        {
            var index = 0;
            while (true)
            {
                // Each pass cuts at the last space. Example: "Big Red Fox" at 260 with a limit of
                // 200 becomes "Big Red"; if that measures 180, the loop stops and the width
                // becomes 180.
                index = nick_t.text.LastIndexOf(" ", StringComparison.Ordinal);
                if (index <= 0)
                    break;
                var si = new StringInfo(nick_t.text);
                // The space index comes from UTF-16 units, so it is converted to a text-element
                // count before cutting.
                nick_t.text = si.SubstringByTextElements(0, new StringInfo(nick_t.text.Substring(0, index)).LengthInTextElements);

                //2 如果宽度满足了，跳转循环
                yield return null;
                if (nick_t.preferredWidth <= _width)
                    break;
            }
            // The Min matters when no space was left to cut, for example a single long word.
            rt_t.sizeDelta = new Vector2(Mathf.Min(nick_t.preferredWidth, _width), rt_t.sizeDelta.y);
        }
    }

    /// <summary>
    /// 点击触发
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        // Every condition must pass, and CanClick is false unless SetVipStatus set it.
        if (!_info.CanClick || Global.userData.Vip.Status == VIPStatus.notVIP || _info.onVipIconClick == null)
            return;

        OnClick();
    }

    public class NickInfo
    {
        public NickInfo(string nick, int limitLenth = 0)
        {
            // A limit of zero or less keeps the nickname unchanged; otherwise Utils.ShortenNick
            // shortens it.
            Nick = limitLenth <= 0 ? nick : Utils.ShortenNick(nick, limitLenth);
            Vip = VIPStatus.notVIP;
            IsShowVipIcon = false;
            IsShowSex = false;
            IsShowPrivilege = false;
        }

        public System.Action onVipIconClick;

        public string Nick { get; private set; }
        public VIPStatus Vip { get; private set; }
        public bool IsShowVipIcon { get; private set; }
        public bool CanClick { get; private set; }
        public bool IsShowSex { get; private set; }
        public SexClassify.Sex Sex { get; private set; }
        public bool IsShowPrivilege { get; private set; }
        public QQVipType Privilege { get; private set; }

        /// <summary>
        /// Maps true to vip and false to notVIP. By default the icon shows and clicks are disabled.
        /// </summary>
        public void SetVipStatus(bool isVip, bool isShowIcon = true, bool canClick = false)
        {
            SetVipStatus(isVip ? VIPStatus.vip : VIPStatus.notVIP, isShowIcon, canClick);
        }

        public void SetVipStatus(VIPStatus vipStatus, bool isShowIcon, bool canClick)
        {
            Vip = vipStatus;
            IsShowVipIcon = isShowIcon;
            CanClick = canClick;
        }

        /// <summary>
        /// Calling this turns sex display on; female is the default.
        /// </summary>
        public void SetSex(SexClassify.Sex sex = SexClassify.Sex.female)
        {
            IsShowSex = true;
            Sex = sex;
        }

        /// <summary>
        /// Display turns on even for none, but the component hides the icon in that case.
        /// </summary>
        public void SetPrivilege(QQVipType privilege = QQVipType.none)
        {
            IsShowPrivilege = true;
            Privilege = privilege;
        }
    }
}
