/*
 * Shows the friend-invite activity panel. The static show starts InviteModel's request, loads the
 * prefab once into mInstance and runs ShowPanel. ShowPanel waits for the request, fills a pooled
 * virtual list and animates a progress bar out of ten. invite either opens the Tencent invite
 * dialog or closes the panel and routes elsewhere. A successful invite may call GetReward, which
 * posts a signed reward request; on success it updates invite counts, applies user properties, and
 * then grants a pet or reopens the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Holoville.HOTween;
using System.Collections;
using System;
using LitJson;

public class InviteActivities:MonoBehaviour
{
    /// <summary>
    /// Set by show after the first load; OnUpdateFriendData ignores events while it is null.
    /// </summary>
    public static InviteActivities mInstance = null;
    [SerializeField]
    private Image tencentIcon;
    [SerializeField]
    private Text schedule;

    /// <summary>
    /// Kept so that OnDestroy can unload the loaded asset.
    /// </summary>
    private static GameAssetRequest request;
    private ObjectPool itemPool;
    public GameObject itemPrefab;
    public VirtualList virtualList;
    public GameObject loading;
    public GameObject tiliObj;
    public GameObject diamondObj;
    public Text topsText;
    public Slider progressSlider;

    public GameObject tencentObj;
    public GameObject fbObjBtn;
    public Image inviteBtnBg;
    public Language inviteText;
    private Popup popup;
    [SerializeField]
    private Sprite qq,wx,qqbg,wxbg;

    //规则
    [SerializeField]
    private GameObject ruleText;
    [SerializeField]
    private GameObject ruleImg;

    private void Awake()
    {
        // Oasis shows the fb button and tiliObj, and Tencent shows diamondObj and tencentObj; any
        // other platform shows none of the four.
        fbObjBtn.gameObject.SetActive(Global.platform == Platform.Oasis);
        tiliObj.gameObject.SetActive(Global.platform == Platform.Oasis);
        diamondObj.gameObject.SetActive(Global.platform == Platform.Tencent);
        tencentObj.gameObject.SetActive(Global.platform == Platform.Tencent);
        popup = GetComponent<Popup>();
        virtualList.requestItem = new VirtualListRequestItem(RequestItem);
        virtualList.releaseItem = new VirtualListReleaseItem(ReleaseItem);
        loading.SetActive(false);
        // Twelve item instances, reused through RequestItem and ReleaseItem.
        itemPool = new ObjectPool(itemPrefab, 12, false);
        // A loginType of 3 selects the qq sprites and the blue outline; any other value selects wx
        // and green.
        tencentIcon.sprite = Global.loginType==3?qq:wx;
        inviteBtnBg.sprite = Global.loginType==3?qqbg:wxbg;
        inviteText.SetEffectType(Global.loginType==3?Language.TextEffectType.OutlineBlue:Language.TextEffectType.OutlineGreen);
        SetRule();
        tencentIcon.SetNativeSize();
        // Built in two steps: InviteRewardType picks a localized template, which is then formatted
        // with InviteRewardNum. The result goes into topTips only on Tencent.
        string dataValue = string.Format(@"UI.shop.name.{0}",FriendsController.GetInstance().InviteRewardType);

        dataValue = string.Format(Language.GetText(dataValue),FriendsController.GetInstance().InviteRewardNum);
        if(Global.platform == Platform.Tencent)
            topsText.text = string.Format(Language.GetText(@"UI.friends.invite.topTips"),dataValue);

        progressSlider.value = 0;
    }

    private void OnUpdateFriendData(object obj)
    {
        if (mInstance==null)
            return;
        // For example, rewarded 4 tweens the slider to 0.4 over 1.2s and shows "4/10". Zero or
        // less sets the slider straight to 0.
        float value =InviteModel.rewarded/10f;
        if (value > 0)
        {
            HOTween.To(progressSlider, 1.2f, new TweenParms().Prop("value", value));
        }
        else
        {
            progressSlider.value = 0;
        }
        schedule.text =  InviteModel.rewarded + "/" + 10;
    }

    private void Start()
    {
        Instantiate(Global.assets.loadingPrefab).transform.SetParent(loading.transform, false);
        EventCenter.AddListener("InviteActivityUpdate", OnUpdateFriendData);
    }

    private Transform RequestItem(int index)
    {
        // Returns null while there is no data; otherwise index must be inside datas.
        if (InviteModel.datas.Count<=0)
            return null;
        InviteActivityItem item = itemPool.Retrive().GetComponent<InviteActivityItem>();
        item.Parse(InviteModel.datas[index]);
        return item.transform;
    }

    private void ReleaseItem(Transform item, int index)
    {
        itemPool.Recycle(item.gameObject);
    }

    public static IEnumerator show()
    {
        // locked is cleared once ShowPanel has been started, not when it finishes.
        Global.locked = true;
        // Runs alongside the asset load; ShowPanel later polls isRequesting until it ends.
        CoroutineProxy.Start(InviteModel.RequestDatas());
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("ActivityInvite/UI_ActivityInvite");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<InviteActivities>();
        }
        if (mInstance != null)
        {
            CoroutineProxy.Start(mInstance.ShowPanel());
        }
        Global.locked = false;
    }

    protected IEnumerator ShowPanel()
    {
        // Clears the previous contents so they are not shown while the new request is still
        // pending.
        schedule.text = string.Empty;
        virtualList.ClearList();
        CoroutineProxy.Start(popup.Show());
        BackInfo back = new BackInfo(name);
        // Registers close as the back handler for the window change.
        back.close = close;
        EventCenter.Invoke("WindowChange", back);
        loading.SetActive(true);
        while (InviteModel.isRequesting == true)
        {
            yield return null;
        }
        loading.SetActive(false);
        // Empty data after the request is reported as bad network, and the list stays empty.
        if (InviteModel.datas.Count<=0)
        {
            NetUtils.BadNetwork();
            yield break;
        }
        yield return new WaitForSeconds(0.3f);
        virtualList.Rebuild(InviteModel.datas.Count);
        float value = InviteModel.rewarded/10f;
        if (value > 0)
        {
            HOTween.To(progressSlider, 1.2f, new TweenParms().Prop("value", value));
        }
        else
        {
            progressSlider.value = 0;
        }
       schedule.text =  InviteModel.rewarded +"/"+10;
        yield break;
    }

    public void close()
    {
        // Undoes ShowPanel: hides the spinner and popup, and closes the window with isCleanList so
        // its back entry is cleared.
        loading.SetActive(false);
        StartCoroutine(popup.Hide());
        GuideAudioPlayer.Instance.StopActAudio();
        BackInfo back = new BackInfo(name);
        back.isCleanList = true;
        EventCenter.Invoke("CloseWindow", back);
        InviteModel.UpdateNotice();
        // Drops the listener that Start added.
        EventCenter.RemoveListener("InviteActivityUpdate", OnUpdateFriendData);
    }

    public void invite()
    {
        // Tencent stays in the panel and opens the invite dialog; other platforms close the panel
        // first and then Route.
        if (Global.platform == Platform.Tencent)
            showInvite();
        else
        {
            close();
            FriendsController.GetInstance().Route();
        }
    }

    private void showInvite()
    {
        FriendsController.GetInstance().TencentFriend.InviteFriend(r => InviteFriendCallBack(r.IsSucc));
    }

    void OnDestroy()
    {
        itemPool.Destroy();
        request.Unload();
    }

    private void InviteFriendCallBack(bool isSucc)
    {
        if (isSucc)
        {
            // When a reward is available it is claimed. Otherwise the invite count is only
            // increased locally and the max tip is shown. Both branches then post the share
            // report.
            if(FriendsController.GetInstance().CanGetReward)
            {
                GetReward();
                
            }else
            {
                FriendsController.GetInstance().InviteFriendsNum = FriendsController.GetInstance().InviteFriendsNum+1;
                FriendsController.GetInstance().ShowRewarMaxTopTip();
            }
            WWWForm form = new WWWForm();
            form.AddField("type", 1);
            HTTP.Submit("report/share", form);
        }
        else
        {
            TopTip.Show(Language.GetText("Tencent.invite.fail"));
        }
    }

    public void GetReward()
    {
        EventCenter.Invoke(@"DailyTaskRecord",Utils.Hash(
            "id","invite",
            "record",1
            ));

        WWWForm form = new WWWForm();
        // The same timestamp is sent as "type" and, hashed with a fixed suffix, as "sign", so both
        // must come from this one read.
        var tempstamp = NewDays.LocalTimeStamp;
        form.AddField("sign",Utils.StringToMD5(tempstamp+"SIGN_SALT_PLACEHOLDER"));
        form.AddField("type",tempstamp.ToString());

        // Extra report fields are added only outside the editor.
        if(!Application.isEditor) TencentRewardHelper.Report(ref form);

        HTTP.Submit("userinvite/sendReward",form,(json)=>{
            // A missing ret defaults to int.MinValue and so falls to BadNetwork. 0 means success
            // and 1 means Route.
            int rlt = JsonUtils.GetInt(json,"ret",int.MinValue);
            if(rlt == 0 )
            {
                // Missing "limit" or "max" is stored as 0.
                FriendsController.GetInstance().InviteFriendsNum = JsonUtils.GetInt(json,"limit",0);
                FriendsController.GetInstance().InviteFriendsMaxNum = JsonUtils.GetInt(json,"max",0);
                if(FriendsController.GetInstance().CanHidePanel)
                    close();
                CoroutineProxy.Start(RewardGain(json));

                if (FriendsController.GetInstance().IsShowInviteAll)
                    UIfriendsInviteAll.Show();
            }
            else if(rlt==1)
            {
                FriendsController.GetInstance().Route();
            }
            else
            {
                NetUtils.BadNetwork();
            }
        });


    }

    private IEnumerator RewardGain(JsonData json)
    {
        // The property update finishes before the pet check.
        yield return UserProperty.Update(json).WaitForCompletion();
        int petData = JsonUtils.GetInt(json, "pet", 0);
        if (petData > 0)
        {
            Pet.GainPet(petData);
        }
        else
        {
            // Without a pet, the panel is reopened through show if another reward can still be
            // claimed.
            CheckIsCanGetReward();
        }
    }

    private void CheckIsCanGetReward()
    {
        if(FriendsController.GetInstance().CanGetReward)
        {
            CoroutineProxy.Start(InviteActivities.show());
        }
    }

    private void SetRule()
    {
        // Tencent shows the rule image; every other platform shows the rule text.
        if (Global.platform == Platform.Tencent)
        {
            ruleImg.SetActive(true);
            ruleText.SetActive(false);
        }
        else
        {
            ruleImg.SetActive(false);
            ruleText.SetActive(true);
        }
    }
}
