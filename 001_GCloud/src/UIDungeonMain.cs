/*
 * Drives the dungeon main screen. A static coroutine loads and instantiates the prefab once. The
 * component then listens on EventCenter for join, exit, summon, shell and assist-reward events,
 * and each one refreshes the summon button, counters and reward icon through ViewUpdate. Every
 * frame, Update slides the bottom bar and rules panel out while a popup or battle is active and
 * back in otherwise. The visible flag keeps repeated Show and Hide calls from restarting their
 * tweens. The countdown is stored as an end timestamp and displayed as hh:mm:ss.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 副本主界面相关
/// </summary>
public class UIDungeonMain : MonoBehaviour {
    /// <summary>
    /// Set by Init and cleared in OnDestroy, so Init loads the prefab again only after the previous
    /// instance has been destroyed.
    /// </summary>
    public static UIDungeonMain mInstance;

    public RectTransform rules;
    public RectTransform bottom;
    public Text summonStatus, summonNum, shellNum, summonDesc;
    public GameObject dialog;
    public GameObject summonButton;
    public Animator rewardAni;
    public bool hasClaim;
    public GameObject summonBtnEffect;
    public GameObject summonSuccessEffect;

    static GameAssetRequest request;
    Vector2 bottomVisiblePos;
    Vector2 bottomHidePos;
    Vector2 rulesVisiblePos;
    Vector2 rulesHidePos;
    Vector3 giftIconInitPos;

    public int rewardNum
    {
        get
        {
            // Counts pending rewards as the stored assist flag plus the claimable count, minus one
            // once claimed; e.g. hasReward 1, two claimable and hasClaim false give 3, and
            // ViewUpdate runs the gift animation while this is above zero.
            return DungeonData.dataBase.hasReward + DungeonData.dataBase.GetCanGetRewardCount() - (hasClaim ? 1 : 0);
        }
    }
	
    public static IEnumerator Init()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Dungeon/UI_DungeonMain");
            // Waits for the asynchronous load to finish before the asset is instantiated.
            yield return request;
            mInstance = (Instantiate(request.asset as GameObject) as GameObject).GetComponent<UIDungeonMain>();
            DungeonSceneManager.MarkAsset(DungeonSceneManager.AssetName.DungeonMain, request, mInstance.gameObject);
            // The instance starts inactive, and the DungeonEnterEvnt handler activates it.
            mInstance.gameObject.SetActive(false);
        }
    }

    void Awake()
    {
        InitStatus();
        // Every listener added here is removed in OnDestroy, so both lists must change together or
        // a destroyed instance would keep its handlers registered.
        EventCenter.AddListener("ExitDungeon", UpdateView);
        EventCenter.AddListener("JoinDungeon", OnJoin);
        EventCenter.AddListener("DungeonGetAssistReward", OnGetAssistReward);
        EventCenter.AddListener("SummonChanged", UpdateView);
        EventCenter.AddListener("ShellChanged", UpdateView);
        EventCenter.AddListener("DungeonEnterEvnt", EnterDungeonShow);
    }
    
    void OnDestroy()
    {
        EventCenter.RemoveListener("ExitDungeon", UpdateView);
        EventCenter.RemoveListener("JoinDungeon", OnJoin);
        EventCenter.RemoveListener("DungeonGetAssistReward", OnGetAssistReward);
        EventCenter.RemoveListener("SummonChanged", UpdateView);
        EventCenter.RemoveListener("ShellChanged", UpdateView);
        EventCenter.RemoveListener("DungeonEnterEvnt", EnterDungeonShow);

        mInstance = null;
    }

    void InitStatus()
    {
        remainTime = DungeonData.dataBase.remainTimeSelf;
        // A hasReward value of 1 marks an unclaimed assist reward, so hasClaim starts false only
        // in that case.
        hasClaim = DungeonData.dataBase.hasReward != 1;
        rewardAni.enabled = DungeonData.dataBase.hasReward == 1;
        rewardAni.transform.GetChild(0).gameObject.SetActive(DungeonData.dataBase.hasReward == 1);
        giftIconInitPos = rewardAni.transform.localPosition;
        summonSuccessEffect.gameObject.SetActive(false);

        bottomVisiblePos = transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition;
        // The hidden positions are offsets from the layout positions: 250 units below for the
        // bottom bar and 70 units to the right for the rules panel.
        bottomHidePos = bottomVisiblePos + Vector2.down * 250;
        rulesVisiblePos = transform.GetChild(0).GetChild(1).GetComponent<RectTransform>().anchoredPosition;
        rulesHidePos = rulesVisiblePos + Vector2.right * 70;

        // Both panels start at their hidden positions, so the first Show slides them into view.
        transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = bottomHidePos;
        transform.GetChild(0).GetChild(1).GetComponent<RectTransform>().anchoredPosition = rulesHidePos;
    }

    void EnterDungeonShow(object parms)
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 领取了助攻奖励
    /// </summary>
    /// <param name="obj"></param>
    void OnGetAssistReward(object obj)
    {
        hasClaim = true;
        DungeonData.dataBase.hasReward = 0;
        ViewUpdate();
    }

    void UpdateView(object obj)
    {
        ViewUpdate();
    }

    void Update()
    {
        // Runs every frame. Show and Hide return early when the state has not changed, so a tween
        // starts only on a transition.
        if (Global.isPopup || (UIDungeonBattle.mInstance != null && UIDungeonBattle.mInstance.inBattle) )
        {
            Hide();
        }
        else
        {
            Show();
            //update time
            if (UIDungeonBattle.mInstance == null || (UIDungeonBattle.mInstance != null && !UIDungeonBattle.mInstance.inBattle && DungeonData.dataBase.id != string.Empty))
            {
                // The countdown label is refreshed outside battle only, and when a battle UI
                // exists, only while a dungeon id is set.
                dialog.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = timeRemain;
            }
        }
    }

    long mStartTime;
    long mOverTime;
    public long remainTime
    {
        get
        {
            // The setter fixes the end timestamp, and each read subtracts the current local time
            // from it, so the value falls over time and goes negative once time is up.
            return mOverTime - NewDays.LocalTimeStamp;
        }
        set
        {
            mStartTime = NewDays.LocalTimeStamp;
            mOverTime = mStartTime + value;
        }
    }
    public string timeRemain
    {
        get
        {
            // Negative remainders are clamped to zero; e.g. 3725 seconds gives 01:02:05.
            TimeSpan span = new TimeSpan(0, 0, Mathf.Max(0, (int)remainTime));
            string data = span.Hours.ToString().PadLeft(2, '0') + ":" + span.Minutes.ToString().PadLeft(2, '0') + ":" + span.Seconds.ToString().PadLeft(2, '0');
            return data;
        }
    }

    public bool visible;
    public void Show()
    {
        if (visible)
            return;

        visible = true;

        //Do Ani

        ShowAni();
    }

    public void ShowAni()
    {
        RectTransform bottomRect = transform.GetChild(0).GetChild(0).GetComponent<RectTransform>();
        RectTransform rulesRect = transform.GetChild(0).GetChild(1).GetComponent<RectTransform>();
        // Running tweens are killed first, so a half-finished Hide slide cannot fight the new
        // slide or deactivate the container afterwards.
        DOTween.Kill(bottomRect);
        DOTween.Kill(rulesRect);

        // The container is reactivated here because Hide deactivates it when its slide finishes.
        transform.GetChild(0).gameObject.SetActive(true);
        bottomRect.DOAnchorPos(bottomVisiblePos, 0.4f);
        rulesRect.DOAnchorPos(rulesVisiblePos, 0.4f);

        ViewUpdate();
    }

    public void OnJoin(object obj)
    {
        // The event argument is an int; 1 marks a dungeon the player just created, which restarts
        // the countdown from the stored value.
        bool create = (int)obj == 1;

        if (create)
        {
            remainTime = DungeonData.dataBase.remainTimeSelf;
        }

        ViewUpdate(create);
    }

    public void ViewUpdate(bool isCreate = false)
    {
        // Joined means a dungeon id is set and its boss is not awake.
        bool hasJoin = DungeonData.dataBase.id != string.Empty && !DungeonSceneManager.mInstance.isBossAwake;

        // Children 1 to 3 show when the player has not joined or has just created a dungeon. Child
        // 0, which Update fills with the countdown, shows in the opposite case.
        dialog.transform.GetChild(0).GetChild(1).gameObject.SetActive(!hasJoin ? true : isCreate);
        dialog.transform.GetChild(0).GetChild(2).gameObject.SetActive(!hasJoin ? true : isCreate);
        dialog.transform.GetChild(0).GetChild(3).gameObject.SetActive(!hasJoin ? true : isCreate);

        dialog.transform.GetChild(0).GetChild(0).gameObject.SetActive(!(!hasJoin ? true : isCreate));

        summonBtnEffect.gameObject.SetActive(!hasJoin);

        // The gift animator runs only while rewards are pending. When it is stopped, its scale is
        // reset so the icon returns to normal size.
        rewardAni.enabled = rewardNum > 0;
        if(!rewardAni.enabled)
            rewardAni.GetComponent<RectTransform>().localScale = Vector3.one;

        rewardAni.transform.GetChild(0).gameObject.SetActive(rewardNum > 0);

        rewardAni.transform.localPosition = giftIconInitPos;
        

        if (!isCreate)
        {
            if (!hasJoin)
            {
                summonStatus.text = Language.GetText("UI.Dungeon.Main.Summon");
                // The count text stays blank while free summons remain.
                if (DungeonData.dataBase.freeSummonNum == 0)
                {
                    summonNum.text = DungeonData.dataBase.summonNum + "/" + DungeonData.dataBase.summonConsume;
                }
                else
                {
                    summonNum.text = string.Empty;
                }
            }
            else
            {
                summonStatus.text = Language.GetText("UI.Dungeon.Main.Attack");
            }

            summonDesc.text = Language.GetText(DungeonData.dataBase.freeSummonNum != 0 ? "UI.Dungeon.Main.FreeSummon" : "UI.Dungeon.Main.Cost");
            shellNum.text = DungeonData.dataBase.shellNum.ToString();
        }
        else
        {
            // On creation, the displayed owned count is lowered by one rather than rebuilt from
            // data; e.g. "3/5" becomes "2/5". A blank text, as during free summons, is left
            // unchanged.
            if(summonNum.text.Length > 0)
            {
                int splitIndex = summonNum.text.IndexOf("/");
                int num = int.Parse(summonNum.text.Substring(0, splitIndex));
                num--;
                summonNum.text = num + "/" + DungeonData.dataBase.summonConsume;
            }
        }
    }

    public void Hide()
    {
        if (!visible)
            return;

        visible = false;
        RectTransform bottomRect = transform.GetChild(0).GetChild(0).GetComponent<RectTransform>();
        RectTransform rulesRect = transform.GetChild(0).GetChild(1).GetComponent<RectTransform>();
        DOTween.Kill(bottomRect);
        DOTween.Kill(rulesRect);

        // The container is deactivated only after the bottom bar has slid out, while the rules
        // tween runs alongside it with no callback.
        bottomRect.DOAnchorPos(bottomHidePos, 0.4f).OnComplete(() =>
        {
            transform.GetChild(0).gameObject.SetActive(false);
        });

        rulesRect.DOAnchorPos(rulesHidePos, 0.4f);
        
        summonSuccessEffect.SetActive(false);
    }

    public void ExitDungeon()
    {
        DungeonSceneManager.mInstance.Exit();
    }

    public void Enter()
    {
        // With HasSummon set, the battle is entered directly. Otherwise the summon dialog opens if
        // a summon item or free summon is available, and a quick purchase is offered if neither
        // is.
        if (DungeonData.dataBase.HasSummon)
        {
            EnterDungeon();
        }
        else if (DungeonData.dataBase.summonNum > 0 || DungeonData.dataBase.freeSummonNum > 0)
        {
            StartCoroutine(UIDungeonUseSummon.Init());
        }
        else
        {
            QuickBuyProp.Buy("summon", "dungeon", string.Empty);
        }
    }

    public void ShowQuickBuy()
    {
        QuickBuyProp.Buy("dungeongun", "dungeon", string.Empty);
    }

    void EnterDungeon(object obj = null)
    {
        // Joins using the current dungeon id and the player's uid.
        StartCoroutine(UIDungeonBattle.Enter(DungeonData.Classify.join, Utils.Hash("id", DungeonData.dataBase.id, "uid", Global.userData.uid)));
    }

    public void RewardList()
    {
        StartCoroutine(UIDungeonRewardList.Show());
        // Clearing hasClaim raises rewardNum by one for the next ViewUpdate.
        hasClaim = false;
    }

    public void ShowFriend()
    {
        StartCoroutine(UIDungeonFriendList.Show());
    }

    public void ShowRules()
    {
        StartCoroutine(UIManager.Instance.OpenWin(WinID.UIDungeonRule));
    }
}
