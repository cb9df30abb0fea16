/*
 * Fills one union member row with star count, rank, nickname with VIP and sex, contribution, head
 * image, position badge and a top-three medal. InitData must run first, because the click and
 * event handlers all read the member data it stores. Awake subscribes to two EventCenter position
 * events so the badge refreshes when this member's position changes or the local player's does,
 * and OnDestroy removes both listeners. Clicking the head opens another player's island view, and
 * clicking the row opens the member info panel only when several conditions hold.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

//联盟排行榜子项
public class UIUnionInfoItem : MonoBehaviour
{
    /// <summary>
    /// Indexed by rank minus one for ranks 1 to 3, so it needs at least three sprites.
    /// </summary>
    public Sprite[] rankHead;
    /// <summary>
    /// Indexed by the member type's int value minus one.
    /// </summary>
    public Sprite[] positionSprite;
    public Text StarLabel;
    public Text RankLabel;
    public NickAndIconsUtil nick;
    public Text MemberLabel;
    public Text ContriDayLabel;
    public Button HeadButton;
    public Button SelfButton;
    public HeadImage HeadImage;
    public Image TopIamge;
    public Image MemberImage;
    [SerializeField]
    HeadClickUtils headClick;
    private void Awake()
    {
        SelfButton.onClick.AddListener(OnSelfClick);

        EventCenter.AddListener("PositionChangeMember", UpdataMemeberInfoChange);
        EventCenter.AddListener("PositionChangeSelf", OnPositionChange);
    }
    void UpdataMemeberInfoChange(object obj)
    {
        Hashtable dataGroup = (Hashtable)obj;
        // The payload is a Hashtable whose "id" and "position" entries must be boxed ints for
        // these unboxing casts to succeed.
        if (_data.Uid==(int)dataGroup["id"])
        {
            _data.SetMemberType((UnionMemberType)(int)dataGroup["position"]);
            SetMember(_data.PositionName(), _data.GetMemberType());
        }
    }

    private UnionMemberData _data;
    int currentUnionId;
    bool isCanClickSelf;
    /// <summary>
    /// selectIndex 1 shows weekly contribution and any other value shows daily. isCanClick controls
    /// both OnSelfClick and which screen LoockIslandHied returns to.
    /// </summary>
    public void InitData(UnionMemberData data, int index, int unionId, bool isCanClick, int selectIndex = 0)
    {
        _data = data;
        isCanClickSelf = isCanClick;
        currentUnionId = unionId;
        StarLabel.text = data.Star.ToString();
        RankLabel.text = index.ToString();
        var nickInfo = new NickAndIconsUtil.NickInfo(data.Name, 5);
        nickInfo.SetVipStatus(data.IsVip, true, false);
        nickInfo.SetSex((SexClassify.Sex)(data.Sex == "m" ? 0 : 1));
        nick.Init(nickInfo);
        ContriDayLabel.text = selectIndex == 1 ? data.ContributeWeeky.ToString() : data.ContributeDay.ToString();
        HeadImage.SetHead(data.Head, data.HeadUrl);
        SetMember(_data.PositionName(),_data.GetMemberType());
        // Index is a 1-based rank, so rank 2 shows rankHead[1].
        if (index <= 3)
        {
            TopIamge.gameObject.SetActive(true);
            TopIamge.sprite = rankHead[index - 1];
        }
        else
        {
            TopIamge.gameObject.SetActive(false);
        }
        // The head click is wired only for other players, and only while the local player is in a
        // union.
        if (data.Uid!= Global.userData.uid && UnionManager.Instance.IsJoinUnion)
        {
            headClick.Init(() =>
            {
                var id = data.Uid;
                var username = data.Name;
                // A positive Head number selects a built-in path, so Head 4 gives "head/4".
                // Otherwise the URL is used.
                var headurl = data.Head > 0 ? string.Format("head/{0}", data.Head) : data.HeadUrl;
                var isVip = data.IsVip;
                var star = data.Star;
                var info = new CheckIslandInfo(id, username, headurl, isVip, star);
                info.CheckJumpInfo.SetOpenPanel(UnionManager.Instance.LookIsland.LookIslandBack);
                info.CheckJumpInfo.SetClosePanel(LoockIslandHied);
                return info;
            });
        }
        
    }

    void OnPositionChange(object obj)
    {
        // The payload is the new type as a boxed int. It applies only if this row is the local
        // player.
        var type = (UnionMemberType)(int)obj;
        if (Global.userData.uid==_data.Uid)
        {
            _data.SetMemberType(type);
            SetMember(UnionManager.Instance.Utils.GetUnionMemberTypeDesc(type), type);
        }
    }
    void SetMember(string memberName,UnionMemberType type)
    {
       
        // Plain members hide the badge container, but the label and sprite are still set.
        MemberImage.transform.parent.gameObject.SetActive(type!=UnionMemberType.Member);
        MemberLabel.text = UnionManager.Instance.Utils.GetUnionMemberTypeDesc(type);
        // A type value of 2 selects positionSprite[1].
        MemberImage.sprite = positionSprite[(int)type-1];
    }

    /// <summary>
    /// Checks run in order. An open rank panel wins, then no open union panel means the general
    /// leaderboard, then disabled self-clicks mean the task rank, and otherwise union info.
    /// </summary>
    void LoockIslandHied()
    {
        if (UnionUIManager.GetInstance().IsExist(UnionUIName.UnionRankPanel))
        {
            UnionManager.Instance.LookIsland.SetLookislandHide(LookIslandType.UnionRank,_data);
        }
        else if (!UnionUIManager.GetInstance().IsExist(UnionUIName.UnionPanel))
        {
            UnionManager.Instance.LookIsland.SetLookislandHide(LookIslandType.Leaderboard, _data);
        }
        else if (!isCanClickSelf)
        {
            UnionManager.Instance.LookIsland.SetLookislandHide(LookIslandType.UnionTaskRank, _data);
        }
        else
        {
            UnionManager.Instance.LookIsland.SetLookislandHide(LookIslandType.UnionInfo, _data);
        }
    }

    /// <summary>
    /// Opens the panel only if the player is in a union, the row is from that union, the union
    /// panel is open and self-clicks are enabled.
    /// </summary>
    void OnSelfClick()
    {
        if (!UnionManager.Instance.IsJoinUnion)
        {
            return;
        }
        if (UnionManager.Instance.UnionId != currentUnionId)
        {
            return;
        }
        if (!UnionUIManager.GetInstance().IsExist(UnionUIName.UnionPanel))
        {
            return;
        }
        if (!isCanClickSelf)
        {
            return;
        }
  
        UnionUIManager.GetInstance().Load(UnionUIName.UnionMemberInfoPanel, _data);

    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("PositionChangeMember", UpdataMemeberInfoChange);
        EventCenter.RemoveListener("PositionChangeSelf", OnPositionChange);
    }
}
