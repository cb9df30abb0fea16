/*
 * Shows up to three friend head icons that float a fixed height above a model's root transform,
 * and expands or collapses them with short HOTween slides when clicked. initfriendData binds the
 * friend array and target, fills the head images and enters the Init state; Click and
 * Click4ShowFriendInfo then toggle between Open and Close. Assigning the Status property runs the
 * matching layout method. For two or three friends, that method starts a coroutine guarded by
 * isWorking, so only one slide runs at a time. A separate endless coroutine pulses the arrow icon.
 */
using UnityEngine;
using System.Collections;
using System;
using Holoville.HOTween.Core;
using Holoville.HOTween;
using System.Collections.Generic;
using UnityEngine.UI;

public class FriendForMap : MonoBehaviour
{
    /// <summary>
    /// Three slots are expected. OneToOne and the three-friend coroutines copy them into a fixed
    /// array of three and use indexes 0 to 2 directly, and slot 2 is the icon left visible when
    /// collapsed.
    /// </summary>
    [SerializeField]
    GameObject[] FriendsGO;

    /// <summary>
    /// Arrow icon, shown only while more than one friend is bound and the row is collapsed;
    /// jiantouAnimation pulses its scale.
    /// </summary>
    [SerializeField]
    GameObject jiantou;

    /// <summary>
    /// Overwritten by initfriendData with friends.Length. The Range attribute only limits Inspector
    /// editing, and any count above 3 falls into the default cases, so Open and Close do nothing.
    /// </summary>
    [SerializeField]
    [Range(0, 3)]
    int m_PeopleCount = 0;//多少朋友

    [SerializeField]
    FriendForMapInfo friendInfo;

    /// <summary>
    /// Root transform that Update follows; while it is null, Update does nothing.
    /// </summary>
    Transform Target = null;//模型根节点

    /// <summary>
    /// Offset along world up from Target at which the icons are kept.
    /// </summary>
    float height = 0.25f;

    /// <summary>
    /// Kept for Click4ShowFriendInfo, which indexes it 1-based through index - 1.
    /// </summary>
    FriendInfo[] mFriends;

    [SerializeField]
    BoxCollider m_BoxCollider;

    //收缩时box大小
    Vector3 V_BoxColliderSizeClose = new Vector3(100, 100, 1);
    //打开时box大小
    Vector3 V_BoxColliderSizeOpen = new Vector3(350, 100, 1);

    #region 状态机管理UI
    enum UIClickStatus
    {
        /// <summary>
        /// 空闲
        /// </summary>
        None,
        /// <summary>
        /// 打开
        /// </summary>
        Open,
        /// <summary>
        /// 关闭
        /// </summary>
        Close,
        /// <summary>
        /// 初始化
        /// </summary>
        Init,
    }

    /// <summary>
    /// Change this only through Status so that every change runs its layout method; the setter
    /// reruns the method even when the value is unchanged.
    /// </summary>
    UIClickStatus status = UIClickStatus.None;
    UIClickStatus Status
    {
        get
        {
            return status;
        }
        set
        {
            status = value;
            switch (status)
            {
                case UIClickStatus.None:
                    None();
                    break;
                case UIClickStatus.Open:
                    Open();
                    break;
                case UIClickStatus.Close:
                    Close();
                    break;
                case UIClickStatus.Init:
                    Init();
                    break;
                default:
                    break;
            }
        }
    }
    #endregion

    /// <summary>
    /// 正在执行动画中
    /// </summary>
    bool isWorking = false;

    /// <summary>
    /// Starts collapsed, with every slot hidden through None and the arrow off; the pulse coroutine
    /// is started once here and keeps looping.
    /// </summary>
    void Start()
    {
        m_BoxCollider.size = V_BoxColliderSizeClose;
        Status = UIClickStatus.None;
        jiantou.SetActive(false);
        StartCoroutine(jiantouAnimation());
        friendInfo.Hide(false);
    }
    /// <summary>
    /// Called by initfriendData before new friends are bound, so the previous target's icons are
    /// hidden and the info panel is hidden before the new heads are set.
    /// </summary>
    void Reset()
    {
        Status = UIClickStatus.None;
        friendInfo.Hide(true);
        jiantou.SetActive(false);
    }
    void OnDestroy()
    {
        jiantou = null;
        Target = null;
    }

    /// <summary>
    /// Closes an open row while Global.busy is set, then keeps the icons at Target's position plus
    /// height every frame; the comparison only skips redundant writes.
    /// </summary>
    void Update()
    {
        if (Target == null) return;
        if (Global.busy && Status == UIClickStatus.Open) CloseFriendsInfo();
        if (transform.position != Target.position + Vector3.up * height)
            transform.position = Target.position + Vector3.up * height;
    }

    /// <summary>
    /// 打开
    /// </summary>
    void Open() 
    {
        // One friend needs no slide, so OneToOne just reshows slot 2 and the narrow box stays. Two
        // or three friends start a slide coroutine and widen the box to 350 so it covers the
        // spread icons.
        switch (m_PeopleCount)
        {
            case 0:
                break;
            case 1:
                OneToOne();
                m_BoxCollider.size = V_BoxColliderSizeClose;
                break;
            case 2:
                OneToTwo();
                m_BoxCollider.size = V_BoxColliderSizeOpen;
                break;
            case 3:
                m_BoxCollider.size = V_BoxColliderSizeOpen;
                OneToThree();
                break;
            default:
                break;
        }
    }
    
    /// <summary>
    /// 关闭
    /// </summary>
    void Close() 
    {
        // The box narrows at once, before the collapse coroutine has finished its slide.
        m_BoxCollider.size = V_BoxColliderSizeClose;
        switch (m_PeopleCount)
        {
            case 0:
                break;
            case 1:
                OneToOne();
                break;
            case 2:
                TowoToOne();
                break;
            case 3:
                ThreeToOne();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void Init() 
    {
        // With any friend bound, only slot 2 is activated and centred; the other slots stay hidden
        // from the None state that Reset set.
        switch (m_PeopleCount)
        {
            case 0:
                break;
            default:
               FriendsGO[2].SetActive(true);
               FriendsGO[2].GetComponent<RectTransform>().localPosition = Vector3.zero;
                break;
        }
    }

    /// <summary>
    /// 空闲
    /// </summary>
    void None() 
    {
        for (int i = 0; i < FriendsGO.Length; i++)
        {
            FriendsGO[i].SetActive(false);
        }
    }

    #region 具体逻辑

    /// <summary>
    ///关闭3个角色的状态
    /// </summary>
    public void ThreeToOne() 
    {
        // Ignored while another slide runs; the coroutine clears the flag itself.
        if (isWorking) return;
        isWorking = true;
        StartCoroutine(ThreeToOne_Coroutine());
    }
    /// <summary>
    /// 打开3个角色的状态
    /// </summary>
    void OneToThree() 
    {
        if (isWorking) return;
        isWorking = true;
        StartCoroutine(OneToThree_Coroutine());
    }
    /// <summary>
    /// 关闭2个角色的状态
    /// </summary>
    public void TowoToOne() 
    {
        if (isWorking) return;
        isWorking = true;
        StartCoroutine(TwoToOne_Coroutine());
    }
    /// <summary>
    /// 打开2个角色的状态
    /// </summary>
    void OneToTwo() 
    {
        if (isWorking) return;
        isWorking = true;
        StartCoroutine(OneToTwo_Coroutine());
    }
    /// <summary>
    /// 1个角色
    /// </summary>
    void OneToOne() 
    {
        // Hides every slot, then shows slot 2 without moving it. It serves both Open and Close for
        // one friend and needs FriendsGO to have at most three entries.
        var array = new GameObject[3];
        for (int i = 0; i < FriendsGO.Length; i++)
        {
            array[i] = FriendsGO[i];
            array[i].SetActive(false);
        }
        array[2].SetActive(true);
    }
    /// <summary>
    /// 打开3个角色
    /// </summary>
    IEnumerator OneToThree_Coroutine()//OneToThree
    {
        // The arrow is hidden for the expanded layout, and the yield defers the layout by one
        // frame.
        jiantou.SetActive(false);
        yield return 0;
        var array = new GameObject[3];
        for (int i = 0; i < FriendsGO.Length; i++)
        {
            array[i] = FriendsGO[i];
            array[i].SetActive(false);
        }
        array[2].SetActive(true);
        var rt1 = array[2].GetComponent<RectTransform>();
        rt1.localPosition = 0 * Vector3.left;
        // Slot 2 moves from 0 to x = 115 and then, chained on completion, to x = -115, because
        // Vector3.left points along -x. It ends on the left after two legs, 0.3 s in all.
        HOTween.To(rt1, duration, new TweenParms().Prop("localPosition", -115 * Vector3.left)
           .OnComplete(new TweenDelegate.TweenCallback(
               () =>
               {
                   HOTween.To(rt1, duration, new TweenParms().Prop("localPosition", 115 * Vector3.left));
               }
               ))
           );

        // After the first leg, slot 1 starts where slot 2 turned around (x = 115) and slides to
        // the centre, and slot 0 is placed straight at x = 115, giving the final order -115, 0,
        // 115.
        yield return new WaitForSeconds(duration);

        array[1].SetActive(true);
        var rt2 = array[1].GetComponent<RectTransform>();
        rt2.localPosition = -115 * Vector3.left;
        HOTween.To(rt2, duration, new TweenParms().Prop("localPosition", 0 * Vector3.left));

        array[0].SetActive(true);
        var rt3 = array[0].GetComponent<RectTransform>();
        rt3.localPosition = -115 * Vector3.left;
        // Cleared after one duration, while slot 2's second leg is still running.
        isWorking = false;

    }
    /// <summary>
    /// 关闭3个角色
    /// </summary>
    IEnumerator ThreeToOne_Coroutine()//ThreeToOne
    {
        // Hides the info panel, then shows all three slots and restarts them from the expanded
        // positions, so the collapse always begins from a known layout.
        friendInfo.Hide(false);
        var array = new GameObject[3];
        for (int i = 0; i < FriendsGO.Length; i++)
        {
            array[i] = FriendsGO[i];
            array[i].SetActive(true);
        }
        var rt1 = array[2].GetComponent<RectTransform>();
        var rt2 = array[1].GetComponent<RectTransform>();
        var rt3 = array[0].GetComponent<RectTransform>();
        rt1.localPosition = 115 * Vector3.left;
        // Slot 2 goes from x = -115 to x = 115 and then back to 0, crossing slot 1, which slides
        // from 0 to 115 and is hidden when it arrives.
        HOTween.To(rt1, duration, new TweenParms().Prop("localPosition", -115 * Vector3.left)
           .OnComplete(new TweenDelegate.TweenCallback(
               () =>
               {
                   HOTween.To(rt1, duration, new TweenParms().Prop("localPosition", 0 * Vector3.left));
               }
               ))
           );

        rt2.localPosition = 0 * Vector3.left;
        HOTween.To(rt2, duration, new TweenParms().Prop("localPosition", -115 * Vector3.left)
           .OnComplete(new TweenDelegate.TweenCallback(
               () =>
               {
                   array[1].SetActive(false);
               }
               ))
           );

        // After one duration, slot 0 is hidden and parked at x = 115, the arrow returns, and the
        // guard is released while slot 2 is still travelling back to 0.
        yield return new WaitForSeconds(duration);
        array[0].SetActive(false);
        rt3.localPosition = -115 * Vector3.left;
        jiantou.SetActive(true);
        isWorking = false;
    }

    /// <summary>
    /// Length in seconds of each slide leg; the three-friend slides chain two legs.
    /// </summary>
    float duration = 0.15f;//动画时间
    /// <summary>
    /// 打开2个角色
    /// </summary>
    IEnumerator OneToTwo_Coroutine()//OneToTwo
    {
        jiantou.SetActive(false);
        yield return 0;
        var array = new GameObject[FriendsGO.Length];
        for (int i = 0; i < FriendsGO.Length; i++)
        {
            array[i] = FriendsGO[i];
            array[i].SetActive(false);
        }
        array[2].SetActive(true);
        var rt1 = array[2].GetComponent<RectTransform>();
        rt1.localPosition = Vector3.zero;
        // Both slots start at the centre and split apart over one duration, slot 2 to x = 65 and
        // slot 1 to x = -65.
        HOTween.To(rt1, duration, new TweenParms().Prop("localPosition", -65 * Vector3.left));

        array[1].SetActive(true);
        var rt2 = array[1].GetComponent<RectTransform>();
        rt2.localPosition = Vector3.zero;
        HOTween.To(rt2, duration, new TweenParms().Prop("localPosition", 65 * Vector3.left));

        // The guard is released right after the tweens start, one frame after the click, not when
        // they finish.
        isWorking = false;
    }
    /// <summary>
    /// 关闭2个角色
    /// </summary>
    IEnumerator TwoToOne_Coroutine()//TwoToOne
    {
        friendInfo.Hide(false);
        yield return 0;
        var array = new GameObject[FriendsGO.Length];
        for (int i = 0; i < FriendsGO.Length; i++)
        {
            array[i] = FriendsGO[i];
            array[i].SetActive(false);
        }
        array[1].SetActive(true);
        array[2].SetActive(true);

        var rt1 = array[2].GetComponent<RectTransform>();
        var rt2 = array[1].GetComponent<RectTransform>();

        // Starts from the two-friend layout (slot 1 at -65, slot 2 at 65) and slides both to 0 so
        // they overlap.
        rt2.localPosition = 65 * Vector3.left;
        rt1.localPosition = -65 * Vector3.left;
        HOTween.To(rt2, duration, new TweenParms().Prop("localPosition", 0 * Vector3.left));
        HOTween.To(rt1, duration, new TweenParms().Prop("localPosition", 0 * Vector3.left));

        yield return new WaitForSeconds(duration);

        // Once they overlap, slot 1 is hidden so only slot 2 remains, and the arrow reappears.
        array[1].SetActive(false);
        array[2].SetActive(true);
        jiantou.SetActive(true);
        isWorking = false;

    }

    #endregion

    /// <summary>
    /// 点击事件
    /// 只开关箭头后面的状态
    /// </summary>
    public void Click() 
    {
        // Clicks during a slide are dropped. Otherwise the info panel is hidden and the row
        // toggles, so any status other than Open, including None and Init, leads to Open.
        if (isWorking)
            return;
        friendInfo.Hide(false);
        if (Status == UIClickStatus.Open)
            Status = UIClickStatus.Close;
        else
            Status = UIClickStatus.Open;
    }

    /// <summary>
    /// 箭头动画
    /// </summary>
    /// <returns></returns>
    IEnumerator jiantouAnimation()
    {
        // Each pass kills running tweens on the arrow transform, grows it to 1.2, then shrinks it
        // to 0.7, taking 0.4 s each (an 0.8 s cycle). While the arrow is null or inactive, each
        // pass first waits 0.1 s.
        while (true)
        {
            if (this.jiantou == null || !jiantou.activeSelf)
            {
                yield return new WaitForSeconds(0.1f);
            }
            HOTween.Kill(jiantou.transform);
            HOTween.To(jiantou.transform, 0.4f, new TweenParms().Prop("localScale", Vector3.one * 1.2f));
            yield return new WaitForSeconds(0.4f);
            HOTween.To(jiantou.transform, 0.4f, new TweenParms().Prop("localScale", Vector3.one * 0.7f));
            yield return new WaitForSeconds(0.4f);
        }
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="friends"></param>
    /// <param name="target">模型根对象</param>
    public void initfriendData(FriendInfo[] friends, Transform target)
    {
        // Rebinding the same transform keeps the current layout and does not restart the pop-in.
        if (Target == target)
            return;
        Reset();
        mFriends = friends;
        Target = target;

        // Pop-in: the scale starts near zero and tweens to 0.001 over 0.3 s; earlier tweens on the
        // transform are killed first so two never run together.
        gameObject.transform.localScale = Vector3.one * 0.0001f;
        HOTween.Kill(transform);
        HOTween.To(transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one * 0.001f));

        m_PeopleCount = friends.Length;
        // The arrow is offered only when there is more than one icon to expand; the head set here
        // for friend 0 is set again by the loop below.
        if (m_PeopleCount > 1)
        {
            if (FriendsGO[FriendsGO.Length - 1].transform.GetChild(0).GetComponent<HeadImage>() != null)
                FriendsGO[FriendsGO.Length - 1].transform.GetChild(0).GetComponent<HeadImage>().SetHead(friends[0].Cur_pic, friends[0].Fb_pic, null);
            jiantou.SetActive(true);
        }
        else if (m_PeopleCount == 1 || m_PeopleCount == 0)
        {
            jiantou.SetActive(false);
        }
        // Friend i goes to slot Length-1-i, so with three slots friends 0, 1 and 2 fill slots 2, 1
        // and 0. The loop stops at the first slot whose first child lacks a HeadImage, and it
        // expects no more friends than slots.
        for (int i = 0; i < m_PeopleCount; i++)
        {
            if (FriendsGO[FriendsGO.Length - 1 - i].transform.GetChild(0).GetComponent<HeadImage>() == null)
                break;
            FriendsGO[FriendsGO.Length - 1 - i].transform.GetChild(0).GetComponent<HeadImage>().SetHead(friends[i].Cur_pic, friends[i].Fb_pic, null);
        }

        // Init runs last, so slot 2, showing friend 0, is the only visible icon.
        Status = UIClickStatus.Init;
    }

    /// <summary>
    /// 点击头像显示人物信息
    /// </summary>
    /// <param name="index"></param>
    public void Click4ShowFriendInfo(int index)
    {
        // With several friends, a tap while slot 1 is hidden (collapsed) expands the row instead
        // of showing details. Otherwise index is 1-based: index 1 shows mFriends[0] anchored at
        // slot Length-1, which is slot 2 of three.
        if (mFriends.Length > 1 && !FriendsGO[1].activeSelf)
        {
            Click();
        }
        else
        {
            // A single friend also toggles status. Because Open and Close both run OneToOne for
            // one friend, this only tracks whether the row counts as open for Update and
            // CloseFriendsInfo.
            if (mFriends.Length == 1) 
            {
                if (Status == UIClickStatus.Open)
                    Status = UIClickStatus.Close;
                else
                    Status = UIClickStatus.Open;
            }
            ShowFriendInfo(mFriends[index - 1], FriendsGO[FriendsGO.Length - index].transform.GetComponent<RectTransform>());
        }
    }

    /// <summary>
    /// 关闭朋友详细信息
    /// </summary>
    public void CloseFriendsInfo()
    {
        // For one friend, Close runs OneToOne, which never touches the panel, so the panel is
        // hidden here; the two- and three-friend collapse coroutines hide it themselves.
        if (Status == UIClickStatus.Open)
            Status = UIClickStatus.Close;
        if (mFriends != null && mFriends.Length == 1) 
        {
            friendInfo.Hide(false);
        }
    }

    /// <summary>
    /// 显示朋友信息
    /// 点击朋友头像显示具体信息
    /// </summary>
    /// <param name="friend"></param>
    /// <param name="target"></param>
    void ShowFriendInfo(FriendInfo friend, RectTransform target) 
    {
        // Passes the friend's name and star value together with the clicked icon's RectTransform.
        friendInfo.Show(friend.Name, friend.Star, target);
    }
}
