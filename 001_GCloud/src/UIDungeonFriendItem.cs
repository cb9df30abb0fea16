/*
 * One row of a friend dungeon list, filled by SetData and laid out by status. Status 0 shows the
 * join button, the HP bar and a countdown. Status -1 and -2 show a message with a success or
 * failure sprite instead. Status -1 also shows a detail button when damage records exist.
 * ViewUpdate turns the remaining seconds into an end stamp, and Update renders it as hh:mm:ss each
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIDungeonFriendItem : MonoBehaviour {
    [SerializeField]
    private NickAndIconsUtil _nick;
    public HeadImage headimg;
    public Text msg;
    public Text timeText;
    public Image success;
    public DungeonHpManager hp;
    public GameObject btn;
    public GameObject detailBtn;
    public int index;
    public Text unionName;
    public Image unionFlag;

    [HideInInspector]
    public string dungeonId;
    [HideInInspector]
    public string fbpic;
    [HideInInspector]
    public int totalHp;
    [HideInInspector]
    public int remainHp;
    [HideInInspector]
    int mStatus;
    [HideInInspector]
    public int hasInvite;

    long overStamp;
    public int time;
    private FriendData _friendData;

    /// <summary>
    /// The setter does all the layout and reads remainHp, totalHp and index, so those must be set
    /// first, as SetData does.
    /// </summary>
    public int status
    {
        get
        {
            return mStatus;
        }
        set
        {
            mStatus = value;

            msg.gameObject.SetActive(mStatus != 0);
            btn.gameObject.SetActive(mStatus == 0);
            hp.gameObject.SetActive(mStatus == 0);

            // index must be a valid position in DungeonData's friend list.
            detailBtn.SetActive(mStatus == -1 && DungeonData.dataBase.friendsInfo[index].damageList.Count != 0);
            if (hp.gameObject.activeSelf)
            {
                hp.remainHp = remainHp;
                hp.totalHp = totalHp;
                hp.UpdateLength();
            }

            success.gameObject.SetActive(mStatus != 0);
            if (mStatus == -2)
            {
                success.sprite = ChooseSpriteThroughPlatform(1);
                success.SetNativeSize();
                msg.text = string.Format(Language.GetText("UI.Dungeon.FriendList.Fail"), Language.GetText("UI.Dungeon.BossName"));
            }
            if (mStatus == -1)
            {
                success.sprite = ChooseSpriteThroughPlatform(0);
                success.SetNativeSize();
                msg.text = string.Format(Language.GetText("UI.Dungeon.FriendList.Complete"), Language.GetText("UI.Dungeon.BossName"));
            }
            timeText.gameObject.SetActive(mStatus == 0);
        }
    }
    public string timeRemain
    {
        get
        {
            // A gap of 3725 seconds gives 01:02:05.
            TimeSpan span = new TimeSpan(0, 0, (int)(overStamp - NewDays.LocalTimeStamp));
            string time = span.Hours.ToString().PadLeft(2, '0') +":"+ span.Minutes.ToString().PadLeft(2, '0') +":"+ span.Seconds.ToString().PadLeft(2, '0');
            return time;
        }
    }

    Sprite ChooseSpriteThroughPlatform(int order)
    {
        // Order 0 loads the Success sprite and any other value loads Failed, both under the
        // platform path.
        return GameAssets.Load<Sprite>(GameAssets.PlatformPath + (order == 0 ? "Success" : "Failed"));
    }
    public void SetData(int index, DungeonFriendsInfo info)
    {
        this.index = index;
        dungeonId = info.id;
        time = info.remainTime;
        totalHp = info.totalHp;
        remainHp = info.remainHp;
        hasInvite = info.hasInvite;
        status = info.status;
        _friendData = info.friendData;

        fbpic = _friendData.headUrl;

        var nickinfo = new NickAndIconsUtil.NickInfo(_friendData.name, 6);
        nickinfo.SetVipStatus(_friendData.isVip, true, false);
        nickinfo.SetSex(_friendData.sex);
        _nick.Init(nickinfo);

        if (!string.IsNullOrEmpty(_friendData.familyName))
        {
            unionName.text = Utils.ShortenNick(_friendData.familyName, 6);

            unionFlag.sprite = UnionManager.Instance.Utils.GetUnionFlage(_friendData.familyIcon);
        }
        // The union row shows only when a family name exists.
        unionName.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(_friendData.familyName));

        ViewUpdate();
    }

    void Update()
    {
        // The text stops updating once the stamp passes, leaving the last value shown.
        if (overStamp > NewDays.LocalTimeStamp && status == 0)
        {
            timeText.text = timeRemain;
        }
    }
    public void ViewUpdate()
    {
        // For example, time 600 at stamp 1000 gives overStamp 1600.
        overStamp = time + NewDays.LocalTimeStamp;
        headimg.SetHead(fbpic, null);
    }

    public void JoinOthers()
    {
        CoroutineProxy.Start(UIDungeonBattle.Enter(DungeonData.Classify.join,
                                          Utils.Hash("id", dungeonId, "uid", _friendData.uid)));
    }
    public void ShowDetail(bool show)
    {
        // Places the detail popup 0.2 world units above the detail button.
        var pos = detailBtn.transform.position + Vector3.up * 0.2f;
        UIDungeonFriendList.mInstance.ShowDetail(show, Utils.Hash("index", index, "pos", pos));
    }
}
