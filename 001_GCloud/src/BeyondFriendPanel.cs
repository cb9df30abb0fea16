/*
 * A ranking popup that shows the player moving past friends. Show queues one shared GameTask gated
 * by ShowPredicate. ShowCoroutine loads and instantiates the prefab once, caches it in mInstance,
 * then refreshes data through SetData on every show. ShowAllInfo plays the header skeletons,
 * brings the rows in, swaps the rising and falling rows, and reveals the confirm button and share
 * toggle. Confirming, sharing or going back calls OnBtnBackHide, which restores the layout through
 * ResetData and hides the popup before completing the task.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class BeyondFriendPanel:MonoBehaviour
{
    /// <summary>
    /// Cached across shows; ShowCoroutine loads the prefab only while this is null.
    /// </summary>
    private static BeyondFriendPanel mInstance;

    public SkeletonGraphic Topskeleton;

    public SkeletonGraphic TopsBgkeleton;

    public SkeletonGraphic friendSkeleton;

    public Button sureButton;

    public Toggle shareToggle;

    public BeyondFriendRankItem[] friendItemList;

    public Sprite bgy;

    public Sprite bgR;

    public Sprite starBgb;

    public Sprite starBgy;

    public Animator friendAnimator;

    private BeyondFriendRankItem _upRankItem;

    private BeyondFriendRankItem _downRankItem;

    private string _playAnimatorName = string.Empty;

    /// <summary>
    /// Kept so OnDestroy can unload the loaded asset.
    /// </summary>
    private static GameAssetRequest requestMain;

    private Popup _popup;

    /// <summary>
    /// Built once and reused by every Show; HideInternal completes it.
    /// </summary>
    private static GameTask task;

    /// <summary>
    /// Layout origin for every row, read once in Awake.
    /// </summary>
    private Vector3 _firstItemPos;

    private List<BeyondFriendRankData> _rankData = new List<BeyondFriendRankData>();

    /// <summary>
    /// Friends handed to the share call in OnShare.
    /// </summary>
    private List<BeyondFriendRankData> _mBeyondData = new List<BeyondFriendRankData>();

    private BeyondFriendRankData _myData;

    private void Awake()
    {
        _popup = gameObject.GetComponent<Popup>();
        sureButton.onClick.AddListener(OnSureClick);
        shareToggle.transform.parent.gameObject.SetActive(!Global.IsHideShareEntry);
        // Must be read before ResetData, which repositions every row relative to it.
        _firstItemPos = friendItemList[0].transform.localPosition;
        ResetData();
        shareToggle.isOn = FriendsController.GetInstance().GetShareDefault(TencentShareType.BeyondFriend);
    }

    private void ResetData()
    {
        friendAnimator.enabled = false;
        friendSkeleton.enabled = false;
        for (int i = 0; i < friendItemList.Length; i++)
        {
            friendItemList[i].gameObject.SetActive(false);
            // Rows step down 137 units each, e.g. row 2 sits 274 below row 0; the next lines then
            // force x to -110 for every row.
            friendItemList[i].transform.localPosition = _firstItemPos + new Vector3(0, -i * 137.0f, 0);
            Vector3 item = friendItemList[i].transform.localPosition;
            friendItemList[i].transform.localPosition = new Vector3(-110, item.y, item.z);
            BeyondFriendRankItem rankItem = friendItemList[i].GetComponent<BeyondFriendRankItem>();
            rankItem.Resetdata();
        }
        // Scaled to zero so ShowButtonOrToggle can tween them up to 1.
        sureButton.transform.parent.localScale = Vector3.zero;
        shareToggle.transform.localScale = Vector3.zero;
        friendSkeleton.gameObject.SetActive(false);
        _upRankItem = null;
        _downRankItem = null;
    }
    
    public static void Show()
    {
        // The task is created only on the first call; later calls reuse the same task and
        // ShowPredicate.
        task = task ?? new GameTask(()=> { CoroutineProxy.Start(ShowCoroutine()); }, 0,ShowPredicate);
        task.Invoke();
    }

    private static bool ShowPredicate()
    {
        return Global.camera.isPlayOrIsland && !Global.busy && !UIQuickPayment.isActive;
    }
    
    public static IEnumerator ShowCoroutine()
    {
        if (mInstance == null)
        {
            // Held true only while the prefab loads and is instantiated.
            Global.locked = true;
            requestMain = GameAssets.LoadAsync<GameObject>("BeyondFriend/BeyondFriend");
            yield return requestMain;
            GameObject go = Instantiate(requestMain.asset as GameObject).gameObject;
            go.name = "BeyondFriendPanel";
            mInstance = go.GetComponent<BeyondFriendPanel>();
            Global.locked = false;
        }
        // Runs even when the instance is reused, so row data is refreshed on every show.
        mInstance.SetData();
        mInstance.ShowInteral();
    }

    private void ShowInteral()
    {
        CoroutineProxy.Start(_popup.Show());
        CoroutineProxy.Start(ShowAllInfo());
    }

    private IEnumerator ShowAllInfo()
    {
        ShowTopSkeleton();
        ShowTopBgSkeleton();
        AudioPlayer.Play("BeyondFriendTop.mp3");
        yield return new WaitForSeconds(0.3f);
        yield return ShowItemFormLeft();
        yield return new WaitForSeconds(0.2f);
        yield return ShowFriendItem();
        SetOpenWindow();
    }

    private IEnumerator ShowItemFormLeft()
    {
        for(int i = 0; i < friendItemList.Length; i++)
        {
            // With exactly two entries only rows 0 and 1 are shown; row 2 stays hidden.
            if (_rankData.Count == 2 && i == 2)
            {
                break;
            }
            friendItemList[i].gameObject.SetActive(true);
            friendItemList[i].DoScale();
            yield return new WaitForSeconds(0.08f);
        }
    }

    private void SetOpenWindow()
    {
        BackInfo info = new BackInfo(name);
        info.close = OnBtnBackHide;
        EventCenter.Invoke("WindowChange", info);
    }

    private void SetData()
    {
        _rankData = BeyondFriendController.Instance.GetRankData();
        _myData = BeyondFriendController.Instance.GetMyRankData();
        _mBeyondData.Clear();
        if (_myData.rank == 1)
        {
            // Player is first with an old rank above 2 and a list not of two: row 0 shows
            // _rankData[1] labelled 1, row 1 shows _rankData[2] labelled 2, row 2 shows
            // _rankData[0] labelled 3 and is the rising row.
            if (_myData.oldRank > 2 && _rankData.Count != 2)
            {
                friendItemList[0].SetData(_rankData[1], 1, this);
                friendItemList[1].SetData(_rankData[2], 2, this);
                friendItemList[2].SetData(_rankData[0], 3, this);
                _downRankItem = friendItemList[0];
                _upRankItem = friendItemList[2];
                _downRankItem.IsUp(false);
                _upRankItem.IsUp(true);
                _playAnimatorName = "Friend03";
                _mBeyondData.Add(_rankData[2]);
            }
            else
            {
                // Player is first otherwise: _rankData[1] labelled 1 falls and _rankData[0]
                // labelled 2 rises; a third entry keeps its own rank.
                friendItemList[0].SetData(_rankData[1], 1, this);
                friendItemList[1].SetData(_rankData[0], 2, this);
                if (_rankData.Count > 2)
                {
                    friendItemList[2].SetData(_rankData[2], _rankData[2].rank, this);
                }
                _downRankItem = friendItemList[0];
                _upRankItem = friendItemList[1];
                _downRankItem.IsUp(false);
                _upRankItem.IsUp(true);
                _playAnimatorName = "Friend02";
                _mBeyondData.Add(_rankData[1]);
                if (_rankData.Count > 2)
                {
                    _mBeyondData.Add(_rankData[2]);
                }
            }
        }
        else
        {
            // Player not first: e.g. if _rankData[1].rank is 5, row 1 shows _rankData[2] labelled
            // 5 and falls, row 2 shows _rankData[1] labelled 6 and rises.
            friendItemList[0].SetData(_rankData[0], _rankData[0].rank, this);
            friendItemList[1].SetData(_rankData[2], _rankData[1].rank, this);
            friendItemList[2].SetData(_rankData[1], _rankData[1].rank + 1, this);
            _downRankItem = friendItemList[1];
            friendItemList[1].IsUp(false);
            _upRankItem = friendItemList[2];
            friendItemList[2].IsUp(true);
            _playAnimatorName = "Friend01";
            _mBeyondData.Add(_rankData[2]);
        }
    }

    private IEnumerator ShowFriendItem()
    {
        BeyondFriendRankItem upItem = _upRankItem.GetComponent<BeyondFriendRankItem>();
        upItem.ShowUp(true);
        BeyondFriendRankItem downItem = _downRankItem.GetComponent<BeyondFriendRankItem>();
        downItem.ShowUp(false);
        yield return new WaitForSeconds(0.6f);
        AudioPlayer.Play("BeyondFriendAnimation.mp3");
        // The animator is disabled by ResetData, so it is re-enabled here after the trigger is
        // set.
        friendAnimator.SetTrigger(_playAnimatorName);
        friendAnimator.enabled = true;
        // Runs alongside this coroutine; ChangeRank waits 0.6 s itself before swapping labels.
        StartCoroutine(ChangeRank());
        yield return new WaitForSeconds(0.8f);
        // The effect is parented to the rising row so it plays on top of it, slightly enlarged.
        friendSkeleton.transform.SetParent(_upRankItem.transform);
        friendSkeleton.transform.localPosition = Vector3.zero;
        friendSkeleton.transform.localScale = new Vector3(1.05f,1.1f,1f);
        friendSkeleton.gameObject.SetActive(true);
        friendSkeleton.enabled = true;
        friendSkeleton.ChangeAnimation("animation",false,1f);
        // Started before waiting on the effect so the buttons appear while it plays.
        StartCoroutine(ShowButtonOrToggle());
        yield return friendSkeleton.WaitForCompletion();
        friendSkeleton.gameObject.SetActive(false);
    }

    private IEnumerator ChangeRank()
    {
        yield return new WaitForSeconds(0.6f);
        BeyondFriendRankItem rankItem;
        for (int i = 0; i < friendItemList.Length; i++)
        {
            rankItem = friendItemList[i].GetComponent<BeyondFriendRankItem>();
            // Skips inactive rows, such as the hidden third row in a two-entry list.
            if (rankItem.gameObject.activeSelf)
            {
                rankItem.ChangeRank();
            }
        }
    }

    private void ShowTopBgSkeleton()
    {
        // Called on mInstance, which is this object once ShowCoroutine has set it.
        StartCoroutine(mInstance.ShowBgSkeleton(TopsBgkeleton));
    }

    private void ShowTopSkeleton()
    {
        StartCoroutine(mInstance.ShowTopSkeleton(Topskeleton));
    }

    private IEnumerator ShowTopSkeleton(SkeletonGraphic skeleton)
    {
        skeleton.ChangeAnimation("BeyondFriend",false,1f);
        skeleton.SetTime();
        yield return skeleton.WaitForCompletion();
        // One-shot intro first, then the loop animation.
        skeleton.ChangeAnimation("BeyondFriend_loop",true,1f);
    }

    private IEnumerator ShowBgSkeleton(SkeletonGraphic skeleton)
    {
        skeleton.ChangeAnimation("animation",false,1f);
        skeleton.SetTime();
        yield return skeleton.WaitForCompletion();
        skeleton.ChangeAnimation("animation_loop",true,1f);
    }

    private IEnumerator ShowButtonOrToggle()
    {
        yield return new WaitForSeconds(0);
        sureButton.transform.parent.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.15f);
        // The toggle follows the button by 0.15 s, both easing in over 0.3 s.
        shareToggle.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack);
    }

    private void OnSureClick()
    {
        // Shares only when the toggle is on and its entry is visible; Awake hides the entry when
        // Global.IsHideShareEntry is set.
        if (shareToggle.isOn && shareToggle.transform.parent.gameObject.activeSelf)
        {
            OnShare();
        }
        else
        {
            OnBtnBackHide();
        }
        // The toggle state is saved as the default whichever branch ran.
        FriendsController.GetInstance().SetShareDefault(TencentShareType.BeyondFriend, shareToggle.isOn);
    }

    private void OnShare()
    {
        FriendsController.GetInstance().ShareFriendPanel(TencentShareType.BeyondFriend, TencentCallBack, _mBeyondData);
    }

    /// <summary>
    /// The result is not inspected; the panel closes either way.
    /// </summary>
    private void TencentCallBack(FriendShareResult result)
    {
        OnBtnBackHide();
    }

    public void OnBtnBackHide()
    {
       // The layout is reset at once, before the popup's hide animation starts.
       ResetData();
       CoroutineProxy.Start(HideInternal());
    }

    public IEnumerator HideInternal()
    {
        // The close event is sent and the task completed only when the popup is still visible.
        if (_popup && _popup.visible)
        {
            BackInfo info = new BackInfo(name);
            EventCenter.Invoke("CloseWindow", info);
            yield return _popup.Hide();
            task.Complete();
        }
    }

    void OnDestroy()
    {
        // Releases the prefab asset loaded in ShowCoroutine.
        requestMain.Unload();
    }
}
