/*
 * Runs a nine-slot puzzle panel. The static Show coroutine loads the item prefab and the panel
 * prefab once and keeps the panel in mInstance; ShowPanel then waits for the shared mPuzzleData
 * request and for puzzle assets before filling the bottom list and the frame slots. Piece codes
 * start at 1 and map to index code - 1 in isOnFrame, totalPuzzleList and the sprite array, while
 * specialPuzzleOnFrame holds zero-based slot indices. Placing, special placing and unloading first
 * tell mPuzzleData and then animate, with isPlayUseEffect, isPlayFinishEffect and Global.locked
 * set while animations run. The gift box shows a reward preview, or claims the reward and closes
 * the panel once the puzzle is complete.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIPuzzle : MonoBehaviour
{
    #region 字段

    public GameObject UnloadEffect;
    public GameObject PuzzleFinishEffect;
    public GameObject puzzleFinishGiftEffect;

    public GameObject Loading;//加载失败提示

    public GameObject specialDesc;

    //说明

    public Animator giftBoxAni;

    public Language useBtnText;
    public Button useBtn;

    public Popup popUp;

    public GameObject bottomList;

    public Text tip;

    public GameObject frameContainer;

    public GameObject box;

    public GameObject giftContainer;

    public UISpecialPuzzleItem specialItem;

    public Transform specialItemShelter;

    public Transform uponMask;

    public Text useSpecialPuzzleText;

    /// <summary>
    /// Index 0 holds the item prefab request and index 1 the panel request; Show relies on
    /// OnDestroy clearing the list so those indices line up again on the next load.
    /// </summary>
    private static List<GameAssetRequest> requests = new List<GameAssetRequest>();

    public RectTransform _frameRect;

    public UIGroupAppear uiGroupAppear;

    public Image msgRedPoint;
    private static bool mMsgRedPointShow = false;
    /// <summary>
    /// Static so the flag survives while no panel exists; the setter pushes it to a live panel, and
    /// ShowPanel reapplies it on every open.
    /// </summary>
    public static bool MsgRedPointShow
    {
        get { return mMsgRedPointShow; }
        set
        {
            mMsgRedPointShow = value;
            if (mInstance != null)
            {
                mInstance.MsgRedPoint(mMsgRedPointShow);
            }
        }
    }

    /// <summary>
    /// 游戏功能关闭，
    /// 因当游戏在进行拉取相关数据时，整个游戏流程都处于中断状态，
    /// false为 被游戏功能关闭弹窗打断
    /// </summary>
    private static bool mVisible = false;
    /// <summary>
    /// Set true at the start of ShowPanel and false in Hide.
    /// </summary>
    public static bool visible
    {
        get { return mVisible; }
        set { mVisible = value; }
    }
    
    #endregion

    #region 基础接口

    /// <summary>
    /// Pooled list items in slot order, rebuilt by ViewUpdate; CompletePuzzle treats an empty list
    /// as the panel not being filled.
    /// </summary>
    public List<GameObject> PuzzleList = new List<GameObject>();

    /// <summary>
    /// One-based code of the piece whose action box was last opened; UsePuzzle and SendPuzzle act
    /// on it.
    /// </summary>
    public int boxPuzzleCode;

    public GameObject mask;
    public Transform FixedParticle;
    public Image useAniImg;

    public static UIPuzzle mInstance;
    public static PuzzleData mPuzzleData;

    private ObjectPool puzzlePool;
    private static GameObject puzzleitemPrefab;

    private bool isPlayUseEffect;
    private bool isPlayFinishEffect;

    private void Awake()
    {
        // The pool is built from the static prefab, so Show must load puzzleitemPrefab before
        // instantiating the panel, because instantiation runs this Awake.
        puzzlePool = new ObjectPool(puzzleitemPrefab, 9, true);
        box.gameObject.SetActive(false);
        useAniImg.transform.parent.gameObject.SetActive(false);
        mask.SetActive(false);
        Loading.SetActive(false);
        puzzleFinishGiftEffect.SetActive(false);
        frameContainer.gameObject.SetActive(false);

        if (Global.IsHideShareEntry)
        {
            Transform shareEntry = transform.Find("Container/Body/Frame/Share");
            if (null != shareEntry)
            {
                shareEntry.gameObject.SetActive(false);
            }
        }

        EventCenter.AddListener("Logout", OnLogOut);
    }

    private void Start()
    {
        GameObject go = Instantiate(Global.assets.loadingPrefab);
        go.transform.SetParent(Loading.transform, false);
    }

    #endregion

    #region 拼图界面基础方法

    /// <summary>
    /// While the popup is open, keeps the action box or description bubble above the clicked item,
    /// hides it once the list scrolls, and drives the finish-gift effect.
    /// </summary>
    private void Update()
    {
        if (popUp.gameObject.activeSelf)
        {
            if ((box.activeSelf || specialDesc.activeSelf) && mItemTrans != null)
            {
                GameObject showObj = box.activeSelf ? box : specialDesc;
                // Follows the clicked item every frame, 1.2 world units above it.
                showObj.transform.position = mItemTrans.position + Vector3.up * 1.2f;
                // Zero marks that no list position has been recorded since the bubble opened; the
                // else branch resets it when no bubble is shown.
                if (mListPosition == Vector3.zero)
                {
                    mListPosition = bottomList.transform.position;
                }
                // A horizontal shift of more than 0.1 means the list was scrolled, so the bubble
                // would point at the wrong item and is hidden.
                if (Mathf.Abs(mListPosition.x - bottomList.transform.position.x) > 0.1f)
                {
                    showObj.SetActive(false);
                }
            }
            else
            {
                mListPosition = Vector3.zero;
            }

            // The finish-gift effect shows only for a complete puzzle when neither the placing nor
            // the finishing animation is playing.
            if (mPuzzleData.isComplete && !isPlayUseEffect && !isPlayFinishEffect)
            {
                puzzleFinishGiftEffect.SetActive(true);
            }
            else
            {
                puzzleFinishGiftEffect.SetActive(false);
            }

            // Refreshes the remaining-time text every 60 frames instead of every frame.
            if (Time.frameCount % 60 == 0)
            {
                FormatTipsText();
            }
        }
    }

    #region 打开

    /// <summary>
    /// Sets Global.locked for the whole open sequence and clears it after ShowPanel completes.
    /// </summary>
    public static IEnumerator Show()
    {
        Global.locked = true;
        if (mInstance == null)
        {
            // The item prefab is loaded first so that the Awake of the panel instantiated below
            // finds it when building the pool.
            requests.Add(GameAssets.LoadAsync<GameObject>("Puzzle/UI_PuzzleItem"));
            yield return requests[0];
            puzzleitemPrefab = requests[0].asset as GameObject;
            requests.Add(GameAssets.LoadAsync<GameObject>("Puzzle/UI_Puzzle"));
            yield return requests[1];
            GameObject go = Instantiate(requests[1].asset as GameObject);
            mInstance = go.GetComponent<UIPuzzle>();
        }
        if (Global.assets.puzzle == null)
        {
            // Started without waiting; ShowPanel later polls PuzzleAssets.Loading before it
            // touches the sprites.
            CoroutineProxy.Start(PuzzleAssets.LoadPuzzleAssets());
        }
        yield return mInstance.ShowPanel();
        Global.locked = false;
    }

    private IEnumerator ShowPanel()
    {
        visible = true;
        // Items left in the list from an earlier open are returned to the pool before ViewUpdate
        // retrieves them again.
        if (bottomList.transform.childCount != 0)  //超级神兽中切后拼图打开
        {
            puzzlePool.Recycle();
        }  //缓存list中的cell
        giftContainer.gameObject.SetActive(false);
        CoroutineProxy.Start(popUp.Show());
        MsgRedPoint(MsgRedPointShow);

        if (PuzzleAssets.Loading)
        {
            frameContainer.gameObject.SetActive(false);
        }

        Loading.SetActive(true);
        // The spinner stays up until the data request finishes and the puzzle assets are no longer
        // loading.
        yield return mPuzzleData.Request();
        while (PuzzleAssets.Loading)
        {
            yield return null;
        }
        // Unity's overloaded equality reports a destroyed object as null, so this stops the
        // coroutine if the panel was destroyed during the waits.
        if (gameObject == null)
        {
            yield break;
        }
        ShowAcquireLimit();
        Loading.SetActive(false);
        frameContainer.gameObject.SetActive(true);
        // Registers the panel as an open window whose close action is Hide.
        BackInfo info = new BackInfo(name);
        info.close = Hide;
        EventCenter.Invoke("WindowChange", info);
        ViewUpdate();
    }

    /// <summary>
    /// Shows the limit tip only when every piece count is at least 3; the first count below 3
    /// returns early, and an empty list shows the tip.
    /// </summary>
    private void ShowAcquireLimit()
    {
        for (int i = 0; i < mPuzzleData.totalPuzzleList.Count; i++)
        {
            if (mPuzzleData.totalPuzzleList[i] < 3)
            {
                return;
            }
        }

        TopTip.Show(Language.GetText("UI.Puzzle.acquireLimit"), 2f);
    }

    private void ActiveSpecialItem(bool active)
    {
        if (active)
        {
            // As the first sibling, the special item sits at child 0 of the list, which
            // PlayUsePuzzleEffect uses as the start of a special placement.
            specialItem.transform.SetParent(bottomList.transform);
            specialItem.transform.SetAsFirstSibling();
        }
        else
        {
            specialItem.transform.SetParent(specialItemShelter);
        }
    }

    /// <summary>
    /// Rebuilds the list and frame from mPuzzleData: one pooled item per slot, plus the special
    /// item in slot 0 of the appear-animation array.
    /// </summary>
    private void ViewUpdate()
    {
        PuzzleList.Clear();

        // One slot more than the piece count because index 0 is the special item; piece i goes to
        // index i + 1.
        uiGroupAppear.items = new GameObject[mPuzzleData.totalPuzzleList.Count + 1];
        uiGroupAppear.items[0] = specialItem.gameObject;

        for (int i = 0; i < bottomList.transform.childCount; i++)
        {
            GameObject.Destroy(bottomList.transform.GetChild(i));
        }

        for (int i = 0; i < mPuzzleData.totalPuzzleList.Count; i++)
        {
            // Frame slots are children named "1", "2" and so on, and the image sits at child 0 of
            // each.
            Transform puzzleFrame = frameContainer.transform.FindChild((i + 1).ToString()).GetChild(0);

            Image puzzleFrameImage = puzzleFrame.GetComponent<Image>();
            // A sprite is assigned only while empty, so a reopened panel keeps the ones it already
            // has.
            if (puzzleFrameImage.sprite == null)
            {
                puzzleFrameImage.sprite = Global.assets.puzzle.Sprites[i];
            }
            // Turns the flag on for slots holding a special piece; this loop never turns a flag
            // off.
            if (mPuzzleData.specialPuzzleOnFrame.Contains(i))
            {
                puzzleFrame.FindChild("flag").gameObject.SetActive(true);
            }

            GameObject puzzleItemGo = puzzlePool.Retrive();
            PuzzleList.Add(puzzleItemGo);

            puzzleItemGo.transform.SetParent(bottomList.transform, false);
            puzzleItemGo.transform.localPosition = Vector3.zero;
            puzzleItemGo.name = (i + 1).ToString();

            // Passes each one-based code with its count to PuzzleChange.
            mPuzzleData.PuzzleChange(i + 1, mPuzzleData.totalPuzzleList[i]);

            uiGroupAppear.items[i + 1] = puzzleItemGo;
            uiGroupAppear.gap = 0.06f;
        }

        // Spare special pieces are the owned total minus those on the frame; for example, 3 owned
        // with 2 placed shows 1.
        specialItem.puzzleNum = Global.userData.PowPic.ValueInt - mPuzzleData.specialPuzzleOnFrame.Count;

        ActiveSpecialItem(true);

        FormatTipsText();

        uiGroupAppear.Show();
    }

    private void FormatTipsText()
    {
        // The format text receives days, hours and minutes of the remaining time, in that order.
        tip.text = string.Format(Language.GetText("UI.Puzzle.tips.remainTime"), mPuzzleData.remainTimeSpan.Days,
           mPuzzleData.remainTimeSpan.Hours, mPuzzleData.remainTimeSpan.Minutes);
    }

    #endregion

    #region 关闭

    /// <summary>
    /// Clears the get-piece red point, pops the window with list cleanup, then closes through
    /// CoroutineProxy.
    /// </summary>
    public void Hide()
    {
        mPuzzleData.MarkRedPoint(PuzzleData.RedPointType.getPiece, false);
        GuideAudioPlayer.Instance.StopActAudio();  //退出界面时关闭音效
        BackInfo info = new BackInfo(name);
        info.isCleanList = true;//指导下一步操作的清理
        EventCenter.Invoke("CloseWindow", info);
        visible = false;
        CoroutineProxy.Start(close());
    }

    IEnumerator close()
    {
        // Returns list items to the pool and moves the special item back to its shelter before the
        // popup hides.
        puzzlePool.Recycle();

        ActiveSpecialItem(false);
        HideSomeObjs();
        yield return popUp.Hide();
        // Checked only after the popup has finished hiding, so a banner opens over the closed
        // panel.
        CheckBanner();
    }

    private void HideSomeObjs()
    {
        mask.SetActive(false);

        box.SetActive(false);
        // Reparented back under the popup in case it was moved elsewhere.
        box.transform.SetParent(popUp.transform);

        specialDesc.gameObject.SetActive(false);

        useSpecialPuzzleText.enabled = false;

        specialItem.img.transform.SetParent(specialItem.transform.GetChild(0));

        // The count is read first, and GetChild(0) is used each time, because every SetParent
        // removes that child from uponMask and shifts the rest down.
        int count = uponMask.childCount;
        for (int i = 0; i < count; i++)
        {
            uponMask.GetChild(0).SetParent(frameContainer.transform);
        }
    }

    private void CheckBanner()
    {
        // The key holds the user id, so each account on the device tracks its own last banner
        // date.
        string key = string.Format("PuzzleBanner{0}", Global.userData.uid);
        string value = System.DateTime.Today.ToShortDateString();

        // The banner shows only on login day 6 or 7, and at most once per calendar day, because
        // the stored date must differ from today's short date string.
        if (mPuzzleData.loginDay == 6 || mPuzzleData.loginDay == 7)
        {
            if (!PlayerPrefs.HasKey(key) || !PlayerPrefs.GetString(key).Equals(value))
            {
                PlayerPrefs.SetString(key, value);
                UIBanner.Show(UIBanner.Type.puzzle, mPuzzleData.loginDay);
            }
        }
    }

    #endregion

    void OnDestroy()
    {
        EventCenter.RemoveListener("Logout", OnLogOut);

        // Clears mInstance and unloads every stored request, so the next Show loads and
        // instantiates everything again.
        puzzlePool.Destroy();
        puzzlePool = null;
        mInstance = null;
        foreach (var request in requests)
        {
            request.Unload();
        }

        requests.Clear();
    }

    #endregion

    #region 拼图格子点击事件

    Vector3 mListPosition;

    Transform mItemTrans;

    /// <summary>
    /// Toggles the action box for a clicked list item; any open gift detail is closed first.
    /// </summary>
    public void ShowBox(int CodeNum, Transform trans)
    {
        if (giftContainer.gameObject.activeSelf)
        {
            ShowGiftDetail();
        }
        mItemTrans = trans;
        // The box toggles only when the list is scrolling slower than 10 units per second
        // horizontally, so taps during a scroll do nothing.
        if (Mathf.Abs(bottomList.transform.parent.parent.GetComponent<ScrollRect>().velocity.x) < 10)//速度小于

        { box.SetActive(!box.activeSelf); box.SetActive(!box.activeSelf);
            // Clicking the piece whose box is open closes it; any other click shows it. For
            // example, with the box open on piece 4, clicking 4 hides it and clicking 5 keeps it
            // shown over piece 5.
            box.SetActive(box.activeSelf && CodeNum == boxPuzzleCode ? false : true);
        }

        if (box.activeSelf)
        {
            // The use button is enabled and coloured only while this piece is not yet on the
            // frame.
            bool active = !mPuzzleData.isOnFrame[CodeNum - 1];
            useBtn.enabled = active;
            Utils.SetImageGreyStatus(useBtn.gameObject, active);

            specialDesc.SetActive(false);
        }

        boxPuzzleCode = CodeNum;
    }

    /// <summary>
    /// With a spare special piece, enters placement mode; without one, toggles the description
    /// bubble over the special item.
    /// </summary>
    public void ClickSpecialItem()
    {
        if (giftContainer.gameObject.activeSelf)
        {
            ShowGiftDetail();
        }
        if (Global.userData.PowPic.ValueInt - mPuzzleData.specialPuzzleOnFrame.Count > 0)
        {
            box.gameObject.SetActive(false);

            mask.SetActive(true);

            useSpecialPuzzleText.enabled = true;

            uponMask.gameObject.SetActive(true);

            // The special image and every empty slot among the nine are lifted under uponMask so
            // they sit above the mask; HideMask puts them back.
            specialItem.img.transform.SetParent(uponMask);

            for (int i = 0; i < 9; i++)
            {
                if (!mPuzzleData.isOnFrame[i])
                    frameContainer.transform.FindChild((i + 1).ToString()).SetParent(uponMask);
            }
        }
        else
        {
            specialDesc.gameObject.SetActive(!specialDesc.activeSelf);
            // Lets Update position the bubble over the special item.
            mItemTrans = specialItem.transform;
            if (specialDesc.activeSelf)
            {
                box.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Leaves special placement mode, returning the special image to its item and every lifted slot
    /// to the frame container.
    /// </summary>
    public void HideMask()
    {
        mask.SetActive(false);
        useSpecialPuzzleText.enabled = false;
        specialItem.img.transform.SetParent(specialItem.transform.GetChild(0));

        int count = uponMask.childCount;
        for (int i = 0; i < count; i++)
        {
            uponMask.GetChild(0).SetParent(frameContainer.transform);
        }
    }

    public void SendPuzzle()
    {
        // When showFriendSigh reports true for the selected piece, only the limit tip is shown and
        // nothing is sent.
        if (mPuzzleData.showFriendSigh(boxPuzzleCode))
        {
            TopTip.Show(Language.GetText("UI.Puzzle.send.friendSentLimit"));
            //已经给该玩家发送过求助，请等待该玩家帮助您成功刚后再求助哦。
            return;
        }
        UIPuzzleSend.Show();
        box.SetActive(false);
    }

    /// <summary>
    /// Places the selected piece; blocked while an animation runs, the puzzle is complete or a
    /// request is pending, with a tip only in the complete case.
    /// </summary>
    public void UsePuzzle()
    {
        if (isPlayUseEffect || isPlayFinishEffect || mPuzzleData.isComplete || mPuzzleData.requesting)
        {
            if (mPuzzleData.isComplete)
            {
                TopTip.Show(Language.GetText("UI.Puzzle.Forbid"));
            }
            return;
        }
        if (mPuzzleData.isOnFrame[boxPuzzleCode-1])
        {
            return;
        }

        box.SetActive(false);

        // The data change is requested before the animation starts.
        mPuzzleData.PuzzleUse(boxPuzzleCode, true);

        CoroutineProxy.Start(PlayUsePuzzleEffect(boxPuzzleCode));
    }

    /// <summary>
    /// Flies a copy of the piece sprite from its list item to its frame slot, then shows or hides
    /// the slot flag.
    /// </summary>
    IEnumerator PlayUsePuzzleEffect(int code, bool isSpecialPuzzle = false)
    {
        Global.locked = true;
        isPlayUseEffect = true;
        mask.SetActive(true);

        AudioPlayer.Play("PuzzleUse.mp3");

        useAniImg.sprite = Global.assets.puzzle.Sprites[code - 1];
        useAniImg.SetNativeSize();

        // A special piece starts from child 0 of the list, where the special item is placed; a
        // normal piece starts from the item named by its code.
        if (isSpecialPuzzle)
        {
            useAniImg.transform.parent.position = bottomList.transform.GetChild(0).position;
        }
        else
        {
            useAniImg.transform.parent.position = bottomList.transform.FindChild(code.ToString()).position;
        }

        Transform frame = frameContainer.transform.FindChild(code.ToString()).transform.GetChild(0);

        Vector3 targetPosition = frame.position;

        useAniImg.transform.parent.gameObject.SetActive(true);

        // Codes 1 and 7 move the particle 8 units left, codes 3 and 9 move it 8 units right, and
        // all other codes centre it.
        switch (code)
        {
            case 1:
                FixedParticle.localPosition = Vector3.left * 8;
                break;
            case 3:
                FixedParticle.localPosition = Vector3.right * 8;
                break;
            case 7:
                FixedParticle.localPosition = Vector3.left * 8;
                break;
            case 9:
                FixedParticle.localPosition = Vector3.right * 8;
                break;
            default:
                FixedParticle.localPosition = Vector3.zero;
                break;
        }

        // When the 0.26 second flight ends, the slot image is coloured through ChangePuzzleStatus.
        useAniImg.transform.parent.DOMove(targetPosition, 0.26f).SetEase(Ease.Linear).OnComplete(() => ChangePuzzleStatus(code, true));

        // 0.86 seconds after the flight starts the mask goes, and after another 0.7 seconds the
        // flying copy hides, 1.56 seconds in all.
        yield return new WaitForSeconds(1.12f - 0.26f);

        mask.SetActive(false);

        frame.FindChild("flag").gameObject.SetActive(isSpecialPuzzle);

        yield return new WaitForSeconds(0.7f);
        
        useAniImg.transform.parent.gameObject.SetActive(false);

        isPlayUseEffect = false;
        Global.locked = false;
    }

    public void ChangePuzzleStatus(int code, bool isColorful)
    {
        Transform frame = frameContainer.transform.FindChild(code.ToString()).GetChild(0);

        // Passes isColorful through to SetImageGreyStatus for the slot image.
        Utils.SetImageGreyStatus(frame.GetComponent<Image>(), isColorful);
    } 

    /// <summary>
    /// Takes a placed piece off the frame by one-based index; nothing happens when the piece is not
    /// placed, a request or animation is running, or the puzzle is complete.
    /// </summary>
    public void Unload(int index)
    {
        if (isPlayUseEffect || isPlayFinishEffect || mPuzzleData.requesting || !mPuzzleData.isOnFrame[index - 1])
        {
            return;
        }

        if (!mPuzzleData.isComplete)
        {
            box.SetActive(false);

            // Runs before PuzzleUse, so its placement check sees the state from before the unload
            // request.
            PlayUnloadEffect(index);

            // The last argument tells whether the slot held a special piece, looked up by
            // zero-based index.
            mPuzzleData.PuzzleUse(index, false, mPuzzleData.specialPuzzleOnFrame.Contains(index - 1));
        }
    }

    public void UseSpecialPuzzle(int index)
    {
        // Requires the mask, which only special placement mode from ClickSpecialItem turns on.
        if (!mask.activeSelf || isPlayUseEffect
            || isPlayFinishEffect || mPuzzleData.isComplete
            || mPuzzleData.requesting)
        {
            if (mPuzzleData.isComplete)
            {
                TopTip.Show(Language.GetText("UI.Puzzle.Forbid"));
            }
            return;
        }

        if (!mPuzzleData.isComplete)
        {
            HideMask();

            mPuzzleData.PuzzleUse(index, true, true);

            CoroutineProxy.Start(PlayUsePuzzleEffect(index, true));
        }
    }

    private void PlayUnloadEffect(int index)
    {
        // Raises the UnloadPuzzle event with the one-based index only for a placed piece.
        if (mPuzzleData.isOnFrame[index - 1])
            EventCenter.Invoke("UnloadPuzzle", index);
    }

    /// <summary>
    /// Closes an open gift detail before opening the share panel for this puzzle.
    /// </summary>
    public void Share()
    {
        if (giftContainer.gameObject.activeSelf)
        {
            ShowGiftDetail();
        }
        FriendsController.GetInstance().ShareFriendPanel(TencentShareType.PuzzleOnline, null, mPuzzleData);
    }

    public void ShowMsg()
    {
        if (giftContainer.gameObject.activeSelf)
        {
            ShowGiftDetail();
        }
        UIPuzzleMsg.Show();
        // Opening the messages clears the static red point flag, which also hides the dot through
        // its setter.
        MsgRedPointShow = false;

    }

    public void MsgRedPoint(bool show)
    {
        msgRedPoint.enabled = show;
    }

    public void ShowDetail()
    {
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIPuzzleRule));
    }

    #endregion

    #region 大礼包操作

    /// <summary>
    /// Waits for any placing animation to end, then plays the gift animation only if the panel
    /// still exists, is open and has been filled.
    /// </summary>
    public IEnumerator CompletePuzzle()
    {
        while (isPlayUseEffect)
        {
            yield return null;
        }
        if (mInstance == null || !popUp.gameObject.activeSelf || PuzzleList.Count == 0)
        {
            yield break;
        }
        CoroutineProxy.Start(PlayGiftBoxAni());
    }

    /// <summary>
    /// Plays the finish effect, consumes the placed special pieces, clears every slot and then
    /// enables the claim state of the gift box.
    /// </summary>
    public IEnumerator PlayGiftBoxAni()
    {
        isPlayFinishEffect = true;
        Global.locked = true;
        GameObject effect = Instantiate(PuzzleFinishEffect);
        effect.transform.localScale = SizeAdaptive.Vec3Change(effect.transform.localScale, true, true, true, false);
        AudioPlayer.Play("PuzzleFinish.mp3");

        yield return new WaitForSeconds(2.2f);

        // Special pieces on the frame are spent here; for example, 5 owned with 2 placed leaves 3.
        Global.userData.PowPic.Value -= mPuzzleData.specialPuzzleOnFrame.Count;

        for (int i = 0; i < mPuzzleData.isOnFrame.Count; i++)
        {
            // Each slot is cleared with the special flag matching whether it held a special piece,
            // and its flag image is hidden.
            if (mPuzzleData.specialPuzzleOnFrame.Contains(i))
            {
                mPuzzleData.PuzzleUse(i + 1, false, true);
            }
            else
            {
                mPuzzleData.PuzzleUse(i + 1, false);
            }

            frameContainer.transform.FindChild((i + 1).ToString()).GetChild(0).FindChild("flag").gameObject.SetActive(false);
        }

        // Unity reports the effect as null once it is destroyed, so the unlock waits until
        // something destroys it.
        while (effect != null)
        {
            yield return null;
        }

        Global.locked = false;
        giftBoxAni.SetBool("claim", true);

        isPlayFinishEffect = false;
    }
    
    #endregion

    #region 领取礼包奖励

    private void GetReward()
    {
        CoroutineProxy.Start(mPuzzleData.RequestReward(RequestRewardSuccessCallback));
    }

    /// <summary>
    /// After the reward request succeeds, announces the activity update, clears every slot and
    /// closes the panel if it is still open.
    /// </summary>
    private void RequestRewardSuccessCallback()
    {
        EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "pic", "notice", false));
        for (int i = 0; i < mPuzzleData.isOnFrame.Count; i++)
        {
            mPuzzleData.PuzzleUse(i + 1, false);
        }

        if (mInstance != null)
        {
            Hide();
        }
    }

    /// <summary>
    /// Either claims the reward when the puzzle is complete, or toggles the reward preview; ignored
    /// while an animation plays.
    /// </summary>
    public void ShowGiftDetail()
    {
        if (isPlayUseEffect || isPlayFinishEffect)
        {
            return;
        }

        if (mPuzzleData.isComplete)
        {
            GetReward();

            giftBoxAni.SetBool("claim", false);
        } else
        {
            giftContainer.SetActive(!giftContainer.gameObject.activeSelf);

            if (!giftContainer.gameObject.activeSelf)
            {
                // Closing pops the preview window without the list cleanup that Hide requests.
                BackInfo info = new BackInfo(giftContainer.name);
                info.isCleanList = false;//指导下一步操作的清理
                EventCenter.Invoke("CloseWindow", info);

                return;
            }

            BackInfo info2 = new BackInfo(giftContainer.name);
            // The back action for the opened preview calls this method again, which toggles it
            // closed.
            info2.close = ShowGiftDetail;
            EventCenter.Invoke("WindowChange", info2);

            giftBoxAni.SetTrigger("click");

            AudioPlayer.Play("ClickPuzzleGiftBox.mp3");

            // Child 0 is money, child 1 is tili and child 2 is the prop; each row shows only when
            // its amount is above zero.
            giftContainer.transform.GetChild(0).gameObject.SetActive(mPuzzleData.minMoney > 0);

            giftContainer.transform.GetChild(1).gameObject.SetActive(mPuzzleData.minTili > 0);
            giftContainer.transform.GetChild(2).gameObject.SetActive(mPuzzleData.propNum > 0);

            if (mPuzzleData.minMoney > 0)
            {
                giftContainer.transform.GetChild(0).GetComponentInChildren<Image>().sprite = Global.userData.GetUserPropertyData("money").IconSprite;
                giftContainer.transform.GetChild(0).GetComponentInChildren<Image>().SetNativeSize();
                giftContainer.transform.GetChild(0).GetComponentInChildren<Text>().text = FormatNum((int)mPuzzleData.minMoney, (int)mPuzzleData.maxMoney);
            }

            if (mPuzzleData.minTili > 0)
            {
                giftContainer.transform.GetChild(1).GetComponentInChildren<Image>().sprite = Global.userData.GetUserPropertyData("tili").IconSprite;
                giftContainer.transform.GetChild(1).GetComponentInChildren<Image>().SetNativeSize();
                giftContainer.transform.GetChild(1).GetComponentInChildren<Text>().text = FormatNum(mPuzzleData.minTili, mPuzzleData.maxTili);
            }
            if (mPuzzleData.propNum > 0)
            {
                Image propImage = giftContainer.transform.GetChild(2).GetComponentInChildren<Image>();
                Text propNumText = giftContainer.transform.GetChild(2).GetComponentInChildren<Text>();

                propNumText.text = mPuzzleData.propNum.ToString();
                propImage.sprite = Global.userData.GetUserPropertyData(mPuzzleData.propName).IconSprite;
                propImage.SetNativeSize();
            }
        }
    }

    /// <summary>
    /// Closes or opens the gift detail only on iPhone; elsewhere it does nothing.
    /// </summary>
    public void IOS_HideGiftDetail()
    {
        if (Utils.IsIPhone())
        {
            ShowGiftDetail();
        }
    }

    /// <summary>
    /// Joins both shortened amounts with a hyphen; for example, 1000 and 2000 give the two
    /// ShortenMoney results around a hyphen.
    /// </summary>
    private string FormatNum(int min, int max)
    {
        return Utils.ShortenMoney(min, false) + "-" + Utils.ShortenMoney(max, false);
    }

    #endregion

    #region 上面滑动条

    /// <summary>
    /// Shifts the list right by 121 local units; RightTurn shifts it left by the same amount.
    /// </summary>
    public void LeftTurn()
    {
        RectTransform rt = bottomList.GetComponent<RectTransform>();

        rt.localPosition = rt.localPosition + Vector3.right * 121;
    }

    public void RightTurn()
    {
        RectTransform rt = bottomList.GetComponent<RectTransform>();

        rt.localPosition = rt.localPosition + Vector3.left * 121;
    }

    #endregion

    #region 登出处理

    void OnLogOut(object obj)
    {
        MsgRedPointShow = false;
    }

    #endregion

    #region 点击空白处关闭礼包说明

    public void HideGiftDetail_OnClickEmpty()
    {
        ShowGiftDetail();
    }

    #endregion

    #region 测试接口

    /// <summary>
    /// Tweens the list's anchored x to -675 over 2 seconds.
    /// </summary>
    public void SlidePuzzle()
    {
        bottomList.GetComponent<RectTransform>().DOAnchorPosX(-675, 2);
    }

    /// <summary>
    /// Turning the effect off and on again re-triggers anything that starts when the object is
    /// enabled.
    /// </summary>
    public void PlayUnloadEffect()
    {
        UnloadEffect.SetActive(false);
        UnloadEffect.SetActive(true);
    }

    #endregion

    #region 好友帮忙拼图动画

    /// <summary>
    /// Returns the frame rectangle assigned to _frameRect.
    /// </summary>
    public RectTransform GetFrameRect()
    {
        return _frameRect;
    }

    #endregion
}
