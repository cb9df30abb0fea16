// ReSharper disable once CheckNamespace
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A list row showing one player's attack and steal counts, status, union badge, nickname and
/// level, with a button that starts the wanted-notice flow. Assigning data fills every view and
/// wires the head click. It also registers for the "OnWantedUse" event, whose matching uid makes
/// the row re-assign its own data to refresh. OnDestroy removes that listener. The button path
/// reports the click, stops at a connect prompt for guests without access, then opens a buy or use
/// panel depending on the user's wanted count.
/// </summary>
public class BadmanListItem : MonoBehaviour
{
    public NickAndIconsUtil nick;
    public Text attack;
    public Text steal;
    public Text text, unionName;
    public Image unionFlag;

    public GameObject btn;
    public HeadImage head;

    [SerializeField] private Text lv;
    [SerializeField] private HeadClickUtils _headClick;
    [SerializeField] private Text count;
    [SerializeField] private GameObject onWanted;
    [SerializeField] private LayoutElement layoutElement;
    [SerializeField] private GameObject checkOut;
    public string uid;

    private int _tab;

    private BadGuysData mData;

    public Action onCheckIslandBack { get; set; } // 查岛打开的页面
    Vector2 startSize;

    public BadGuysData data
    {
        set
        {
            mData = value;
            if (mData != null)
            {
                // The listener is added on every non-null assignment, including the re-assignment
                // done by OnWantedUse.
                EventCenter.AddListener("OnWantedUse", OnWantedUse);
                attack.transform.parent.gameObject.SetActive(mData.attack > 0);
                steal.transform.parent.gameObject.SetActive(mData.steal > 0);
                count.text = string.Format(Language.GetText("UI.BadGuys.attack"), mData.count);
                if (mData.attack > 0)
                {
                    // Counts above 99 are capped in the label, e.g. 150 shows "99+" while 42 shows
                    // "42".
                    attack.text = mData.attack <= 99 ? mData.attack.ToString() : "99+";
                }

                if (mData.steal > 0)
                {
                    steal.text = mData.steal <= 99 ? mData.steal.ToString() : "99+";
                }

                // The action button appears only for the on-wanted, normal or wanted-me states.
                btn.gameObject.SetActive(mData.IsOnWanted || mData.IsNormal || mData.IsWantedMe);
                onWanted.SetActive(mData.IsIWanted);
                checkOut.SetActive(mData.IsWantedFinish || mData.IsIWanted);
                uid = mData.uid;
                HandleStatus();
                InitHeadClick();
                if (!string.IsNullOrEmpty(mData.unionName))
                {
                    unionName.text = Utils.ShortenNick(mData.unionName,6);
                    unionFlag.sprite = UnionManager.Instance.Utils.GetUnionFlage(mData.unionFlag);
                }
                // An empty union name hides the union row, which Awake already hides before any
                // data arrives.
                unionName.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(mData.unionName));
            }

            head.SetHead(mData.head, mData.headUrl);
            var nickInfo = new NickAndIconsUtil.NickInfo(mData.nick, 4);
            nickInfo.SetVipStatus(mData.isVIP, false, true);
            nickInfo.SetSex(mData.sex.Equals("m") ? SexClassify.Sex.male : SexClassify.Sex.female);
            nickInfo.onVipIconClick = UIBadman.Hide;
            nick.Init(nickInfo);
            lv.text = value.star.ToString();
        }

        get { return mData; }
    }

    void Awake()
    {
        unionName.transform.parent.gameObject.SetActive(false);
    }

    void Start()
    {
        startSize.Set(layoutElement.preferredWidth, layoutElement.preferredHeight);
    }

    /// <summary>
    /// The button is greyed and its Animator and Button disabled unless status equals 1. The label
    /// is set by successive checks, so when several flags are true the last match wins, in the
    /// order normal, wantedMe, onWanted, wantedFinish, iWanted.
    /// </summary>
    void HandleStatus()
    {
        var enabled = mData.status == 1;
        Utils.SetImageGreyStatus(btn.GetComponent<Image>(), enabled);
        btn.GetComponent<Animator>().enabled = enabled;
        btn.GetComponent<Button>().enabled = enabled;
        if (mData.IsNormal)
        {
            text.text = Language.GetText("UI.BadGuys.normal");
        }

        if (mData.IsWantedMe)
        {
            text.text = Language.GetText("UI.BadGuys.wantedMe");
        }

        if (mData.IsOnWanted)
        {
            text.text = Language.GetText("UI.BadGuys.onWanted");
        }

        if (mData.IsWantedFinish)
        {
            text.text = Language.GetText("UI.BadGuys.wantedFinish");
        }

        if (mData.IsIWanted)
        {
            text.text = Language.GetText("UI.BadGuys.iWanted");
        }
    }

    private void InitHeadClick()
    {
        _headClick.Init(() =>
        {
            // The uid must parse as an int or int.Parse throws. A head of 0 or less uses headUrl;
            // otherwise the head id is sent as a local key, e.g. head 3 becomes "local+3".
            var info = new CheckIslandInfo(int.Parse(data.uid), data.nick,
                data.head <= 0 ? data.headUrl : $"local+{data.head}", data.isVIP, data.star);
            info.CheckJumpInfo.SetOpenPanel(onCheckIslandBack);
            // Closing the opened island page hides the badman panel.
            info.CheckJumpInfo.SetClosePanel(() =>
            {
                UIBadman.Hide(false);
            });
            return info;
        });
    }

    public void ShowResult()
    {
        // Without a stored result json, no result panel opens.
        if (data.json == null)
        {
            return;
        }

        UIBadmanResult.Show(data.json,data.overTime);
    }

    void OnWantedUse(object obj)
    {
        // Only an event whose payload equals this row's uid refreshes the row; other rows ignore
        // it.
        if ((string) obj == uid)
        {
            data = mData;
        }
    }

    public void OnWantedClick()
    {
        ReportClick();
        // Guests without wanted access get the connect prompt, and ReportOpen is skipped.
        if (Global.isGuest && !Global.GuestOpenWanted)
        {
            CoroutineProxy.Start(UIWantedConnectFB.Show());
            return;
        }
        ReportOpen();
        //走创建通缉令流程
        if (Global.userData.Wanted.Value <= 0)
        {
            // With no wanted notices left, the target's head is copied into the shared Global
            // friend-head data before the buy panel opens in immediate-use mode.
            UIWantedBuy.UseImmediately = true;
            Global.currentFriendsHeadData.head = mData.head;
            Global.currentFriendsHeadData.headUrl = mData.headUrl;
            CoroutineProxy.Start(UIWantedBuy.Show(uid, mData.nick, "play"));
        }
        else if (Global.userData.Wanted.Value > 0)
        {
            // With one or more notices, the use panel opens directly for this uid.
            CoroutineProxy.Start(UIWantedUse.Show(uid, mData.nick));
        }
    }

    private void ReportClick()
    {
        var form = new WWWForm();
        form.AddField("type", "tongjiling");
        HTTP.Submit("report/unity/", form);
    }

    private void ReportOpen()
    {
        var form = new WWWForm();
        form.AddField("type", "tongji");
        HTTP.Submit("report/unity/", form);
    }

    private void OnDestroy()
    {
        // Unregistering here keeps the event from calling back into a destroyed row.
        EventCenter.RemoveListener("OnWantedUse", OnWantedUse);
    }
}
