/*
 * Builds the message-center mail list from server JSON and drives each mail row.
 * MailData.ParseData turns a JSON array into MailData objects appended to MessageCenterMgr's
 * mailDataList, and counts every mail that is unread or still has an unclaimed reward. MailItem
 * finds its widgets by child name in Awake, is filled by SetItem, and expands or collapses its
 * detail pane with 0.2 s tweens when its background is clicked. A static slot remembers the last
 * opened row so that opening another row collapses it. Reading a mail or claiming its reward
 * lowers the shared count and raises red-point refresh events.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class MailData
{
    public int type;
    public int time;
    public string beginDate;
    public string endDate;
    public int id;
    public bool hasRead;
    public bool hasGetReward;
    public string title;
    public string subTitle;
    public string content;
    public int expire;

    public RewardData rewardData;

    public MailData(JsonData json)
    {
        type = JsonUtils.GetInt(json, "type", 0);
        // Only type 800 is expected; other types are still parsed, only with a warning.
        if (type != 800)
            Debug.LogWarning("Error mail type : " + type);

        time = JsonUtils.GetInt(json, "time", 0);
        beginDate = JsonUtils.GetString(json, "beginDate", string.Empty);
        id = JsonUtils.GetInt(json, "id", 0);
        // A status of 1 means read; any other value, or a missing key, counts as unread.
        hasRead = 1 == JsonUtils.GetInt(json, "status", 0);
        // 1：已领取，2: 未领取
        hasGetReward = 1 == JsonUtils.GetInt(json, "isReward", 1);
        endDate = JsonUtils.GetString(json, "endDate", string.Empty);

        title = JsonUtils.GetString(json, "mainTitle", string.Empty);
        subTitle = JsonUtils.GetString(json, "subTitle", string.Empty);
        content = JsonUtils.GetString(json, "content", string.Empty);
        expire = JsonUtils.GetInt(json, "expire", 0);

        rewardData = new RewardData(JsonUtils.GetJson(json, "reward"), false);
    }

    public static void ParseData(JsonData json)
    {
        // Only the counter is reset, not mailDataList, so every parse appends to whatever the list
        // already holds.
        MonoSingleton<MessageCenterMgr>.Instance.canHandleMailCount = 0;

        // The event fires once before the loop and again after each mail, so listeners see the
        // count rise mail by mail; an empty array announces only the reset.
        EventCenter.Invoke("UpdateNoticeNum", null);

        for (int i = 0; i < json.Count; i++)
        {
            MailData data = new MailData(json[i]);
            MonoSingleton<MessageCenterMgr>.Instance.mailDataList.Add(data);

            // Example: a read mail with an unclaimed reward counts, and an unread mail whose
            // reward is claimed counts; only mails both read and claimed are skipped.
            if (false == data.hasRead || false == data.hasGetReward)
                MonoSingleton<MessageCenterMgr>.Instance.canHandleMailCount++;

            EventCenter.Invoke("UpdateNoticeNum", null);
        }
    }
}

/// <summary>
/// One row in the mail list: a header with title, dates and read icon, plus a detail pane under a
/// mask that slides in and out.
/// </summary>
public class MailItem : MonoBehaviour
{
    private RectTransform _mask2dRectTrans;
    private RectTransform _detailRectTrans;
    private Button _bgButton;
    private Button _getRewardButton;

    private GameObject _hasReadIconGO;
    private GameObject _notReadIconGO;
    private Text _titleText;
    private Text _beginTimeText;
    private Text _subTitleText;
    private Text _endTimeText;
    private Text _contentText;
    private RectTransform _contentRectTrans;
    private GameObject _canGetRewardEffectGO;
    private GameObject _rewardsRootGO;
    /// <summary>
    /// One slot per child of Rewards, filled by reward index; slots past the mail's reward count
    /// are hidden.
    /// </summary>
    private List<RewardItem> _rewardItemList = new List<RewardItem>();

    /// <summary>
    /// Wraps a single reward slot whose root must have children named Icon and Num.
    /// </summary>
    private class RewardItem
    {
        private GameObject _rootGO;
        private Image _iconImage;
        private Text _numText;

        public RewardItem(Transform rootTrans)
        {
            _rootGO = rootTrans.gameObject;
            _iconImage = rootTrans.Find("Icon").GetComponent<Image>();
            _numText = rootTrans.Find("Num").GetComponent<Text>();
        }

        /// <summary>
        /// Shows the slot and the amount at once, then waits for the icon to be set before scaling
        /// it.
        /// </summary>
        public IEnumerator SetupReward(string propertyKey, long num, int subItemKey)
        {
            _rootGO.SetActive(true);
            if (propertyKey.Equals("money"))
            {
                // Money amounts go through ShortenMoney and all others through FormatNum, each
                // prefixed with "x".
                _numText.text = string.Format("x{0}", Utils.ShortenMoney(num, false));
            }
            else
            {
                _numText.text = string.Format("x{0}", Utils.FormatNum(num));
            }

            _numText.horizontalOverflow = HorizontalWrapMode.Overflow;

            yield return PropertyUtils.SetPropertyIcon(_iconImage, propertyKey, subItemKey);

            // Pieces are drawn at 0.35 scale and every other icon at 0.5.
            _iconImage.transform.localScale = Vector3.one * (string.Equals(propertyKey, "piece") ? 0.35f : 0.5f);
        }

        public void HideReward()
        {
            _rootGO.SetActive(false);
        }
    }

    private MailData _mailData;
    /// <summary>
    /// Mutable target whose y is set to the detail pane's height before each hide tween.
    /// </summary>
    private Vector3 _hidePosition = Vector3.zero;
    /// <summary>
    /// The detail pane at y = 0 counts as expanded; OnClickBackground compares against this to
    /// choose the toggle direction.
    /// </summary>
    private readonly Vector3 _ShowPosition = Vector3.zero;
    private readonly float _ShowHeight = 300.6174f;
    /// <summary>
    /// Collapsed preferred height of the row, 124.
    /// </summary>
    private readonly float _HideHeight = 128 - 4;
    /// <summary>
    /// Added to the content text's height to size both the mask and the detail pane.
    /// </summary>
    private readonly float _BackgroundHeight = 215;

    /// <summary>
    /// Height of the Lines object when it is hidden (reward already claimed), otherwise 0;
    /// subtracted from every expanded size.
    /// </summary>
    private float _rewardContentHeight;

    /// <summary>
    /// Shared by all rows; the setter collapses the previous row only when its GameObject name
    /// differs, so rows need distinct names for this to work.
    /// </summary>
    private static MailItem _currentReadItem;
    private static MailItem CurrentReadItem
    {
        set
        {
            if (null != _currentReadItem && value.name != _currentReadItem.name)
            {
                _currentReadItem.HideDetail();
            }
            _currentReadItem = value;
        }
    }

    private void Awake()
    {
        // Expects a child named Container holding MailRoot, Background, Head and Content; children
        // with other names are ignored.
        InitUI(transform.Find("Container"));
    }

    private void InitUI(Transform parentTrans)
    {
        for (int i = 0; i < parentTrans.childCount; i++)
        {
            Transform childTrans = parentTrans.GetChild(i);

            switch (childTrans.name)
            {
                case "MailRoot":
                    {
                        _mask2dRectTrans = childTrans.GetComponent<RectTransform>();
                        InitContentUI(childTrans.Find("Detail"));
                    }
                    break;
                case "Background":
                    {
                        _bgButton = childTrans.GetComponent<Button>();
                        _bgButton.onClick.AddListener(OnClickBackground);
                    }
                    break;
                case "Head":
                    {
                        _hasReadIconGO = childTrans.Find("Read").gameObject;
                        _notReadIconGO = childTrans.Find("NotRead").gameObject;
                    }
                    break;
                case "Content":
                    {
                        _titleText = childTrans.Find("Title").GetComponent<Text>();
                        _beginTimeText = childTrans.Find("BeginTime").GetComponent<Text>();
                        _endTimeText = childTrans.Find("EndTime").GetComponent<Text>();
                    }
                    break;
            }
        }
    }

    private void InitContentUI(Transform parentTrans)
    {
        _detailRectTrans = parentTrans.GetComponent<RectTransform>();
        _subTitleText = parentTrans.Find("SubTitle").GetComponent<Text>();
        Transform contentTrans = parentTrans.Find("Content");
        _contentText = contentTrans.GetComponent<Text>();
        _contentRectTrans = contentTrans.GetComponent<RectTransform>();

        // Lines and RewardRoot are picked out by name; SetRewardStatus dereferences both, so each
        // must exist.
        for (int i = 0; i < contentTrans.childCount; i++)
        {
            Transform childTrans = contentTrans.GetChild(i);

            switch (childTrans.name)
            {
                case "Lines":
                    {
                        _canGetRewardEffectGO = childTrans.gameObject;
                    }
                    break;
                case "RewardRoot":
                    {
                        _getRewardButton = childTrans.Find("GetReward").GetComponent<Button>();
                        _getRewardButton.onClick.AddListener(OnClickGetReward);
                        var rewardsTrans = childTrans.Find("Rewards");
                        _rewardsRootGO = rewardsTrans.gameObject;

                        for (int j = 0; j < rewardsTrans.childCount; j++)
                        {
                            _rewardItemList.Add(new RewardItem(rewardsTrans.GetChild(j)));
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Must run after Awake, because it writes to the widgets found there.
    /// </summary>
    public void SetItem(MailData data)
    {
        _mailData = data;
        SetReadStatus();
        _titleText.text = _mailData.title;
        _beginTimeText.text = _mailData.beginDate;
        _subTitleText.text = _mailData.subTitle;
        _contentText.text = _mailData.content;
        _endTimeText.text = _mailData.endDate;
        SetRewardStatus();
        SetReward();
    }

    private void SetReadStatus()
    {
        _hasReadIconGO.SetActive(_mailData.hasRead);
        _notReadIconGO.SetActive(!_mailData.hasRead);
    }

    private void SetRewardStatus()
    {
        // The claim button, reward list and Lines effect are all shown only while the reward is
        // unclaimed.
        _getRewardButton.gameObject.SetActive(!_mailData.hasGetReward);
        _rewardsRootGO.SetActive(!_mailData.hasGetReward);
        _canGetRewardEffectGO.SetActive(!_mailData.hasGetReward);
    }

    public void SetReward()
    {
        // Slots are filled through ShowRewardItemCoroutine, which is handed to RewardData.Show as
        // the per-reward callback.
        StartCoroutine(_mailData.rewardData.Show(ShowRewardItemCoroutine));

        //隐藏多余奖励物品的ui
        for (int i = _mailData.rewardData.RewardCount, count = _rewardItemList.Count; i < count; i++)
        {
            // Example: 2 rewards and 4 slots hide slots 2 and 3; with more rewards than slots this
            // loop does nothing.
            _rewardItemList[i].HideReward();
        }
    }

    private IEnumerator ShowRewardItemCoroutine(int index, string propertyKey, long num, int subItemKey)
    {
        // Rewards beyond the last slot are dropped without any message.
        if (index < _rewardItemList.Count)
        {
            // Started as a separate coroutine so this callback returns without waiting for the
            // icon.
            StartCoroutine(_rewardItemList[index].SetupReward(propertyKey, num, subItemKey));
        }
        yield break;
    }

    private void OnClickBackground()
    {
        // Stops any running slide so a click mid-animation restarts from the current position; the
        // button stays disabled until the new slide completes.
        DOTween.Kill(_detailRectTrans);
        _bgButton.enabled = false;
        // Any y other than exactly 0, including a pane stopped mid-slide, opens the detail.
        if (_ShowPosition.y != _detailRectTrans.anchoredPosition3D.y)
        {
            ShowDetail();
        }
        else
        {
            HideDetail();
        }
    }

    private void ShowDetail()
    {
        ReadMail();

        // Example: content height 200 and Lines height 60 with the reward claimed give mask and
        // detail 215 + 200 - 60 = 355, and a row height tweening to 300.6174 + 200 - 60 =
        // 440.6174.
        _rewardContentHeight = !_canGetRewardEffectGO.activeSelf ? _canGetRewardEffectGO.GetComponent<RectTransform>().sizeDelta.y : 0;

        _mask2dRectTrans.sizeDelta = new Vector2(_mask2dRectTrans.sizeDelta.x,
                                                    _BackgroundHeight + _contentRectTrans.sizeDelta.y - _rewardContentHeight);

        _detailRectTrans.sizeDelta = new Vector2(_detailRectTrans.sizeDelta.x,
                                                    _BackgroundHeight + _contentRectTrans.sizeDelta.y - _rewardContentHeight);

        var layoutElement = transform.GetComponent<LayoutElement>();
        layoutElement.DOPreferredSize(
            new Vector2(layoutElement.preferredWidth, _ShowHeight + _contentRectTrans.sizeDelta.y - _rewardContentHeight),
                        0.2f);

        // UpdateUIMessageSize carries this row's transform on every tween frame, so listeners can
        // relayout while the row grows.
        _detailRectTrans.DOAnchorPos3D(_ShowPosition, 0.2f).OnComplete(() =>
        {
            _bgButton.enabled = true;
        }).OnUpdate(() =>
        {
            EventCenter.Invoke("UpdateUIMessageSize", transform);
        });

        // Set after the tweens start, so the previously opened row begins collapsing in the same
        // frame.
        CurrentReadItem = this;
    }

    private void HideDetail()
    {
        var layoutElement = transform.GetComponent<LayoutElement>();
        layoutElement.DOPreferredSize(new Vector2(layoutElement.preferredWidth, _HideHeight), 0.2f)
        .OnComplete(() =>
        {
            // The mask drops to zero only once the row has finished shrinking.
            _mask2dRectTrans.sizeDelta = Vector3.zero;
        });

        // Targets y equal to the pane's own height, shifting it by its full height away from the
        // shown position.
        _hidePosition.y = _detailRectTrans.sizeDelta.y;
        _detailRectTrans.DOAnchorPos3D(_hidePosition, 0.2f)
        .OnComplete(() =>
        {
            _bgButton.enabled = true;
        }).OnUpdate(() =>
        {
            EventCenter.Invoke("UpdateUIMessageSize", transform);
        });
    }

    private void ReadMail()
    {
        // Returns once hasRead is set, so the rest runs at most once per mail.
        if (_mailData.hasRead) return;
        _mailData.hasRead = true;
        SetReadStatus();

        // An unread mail with an unclaimed reward still needs handling after reading, so the count
        // drops here only when the reward was already taken.
        if (_mailData.hasGetReward)
            MonoSingleton<MessageCenterMgr>.Instance.canHandleMailCount--;

        EventCenter.Invoke("RefreshMessageCenterRedPoint", null);
        // The id is queued on the shared manager; nothing here dequeues it.
        MonoSingleton<MessageCenterMgr>.Instance.readMailIdQueue.Enqueue(_mailData.id);
    }

    private void OnClickGetReward()
    {
        // 0 is also the parse default when the JSON has no id, so such a mail cannot be claimed.
        if (_mailData.id == 0)
        {
            Debug.LogError("id == 0, pleas check!");
            return;
        }

        // Runs as a coroutine on this row, so deactivating the row stops the request.
        StartCoroutine(MonoSingleton<MessageCenterMgr>.Instance.GetReward(_mailData.id.ToString()
            , OnGetRewardCallback));
    }

    private void OnGetRewardCallback(bool success)
    {
        // On failure nothing changes, so the claim button stays visible for another try.
        if (success)
        {
            _mailData.hasGetReward = true;

            MonoSingleton<MessageCenterMgr>.Instance.canHandleMailCount--;

            SetRewardStatus();
            EventCenter.Invoke("RefreshMessageCenterRedPoint", null);

            // The whole window closes only when both the mail count and the system reward count
            // are zero.
            if (MonoSingleton<MessageCenterMgr>.Instance.canHandleMailCount == 0
                && MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount == 0)
            {
                MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIMessageCenter);
            }
        }
    }
}

/// <summary>
/// Message center window; its rows take their icons from the window's sprite cache.
/// </summary>
public class UIMessageCenter : UIWin
{
    [SerializeField]
    private ObjectCache assets;

    /// <summary>
    /// Forwards to the serialized ObjectCache, so assets must be assigned before any row asks for a
    /// sprite.
    /// </summary>
    public Sprite GetSprite(string key)
    {
        return assets.GetSprite(key);
    }
}
