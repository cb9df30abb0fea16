/*
 * Displays one step of the invite activity as a list row and lets the player claim its reward.
 * Parse takes an InviteInfo and shows either a step label with a default icon or the invited
 * player's name and head. It then turns on only the reward widgets that apply. The claim button
 * posts the step to the reward endpoint. On success the shared info is marked rewarded, the reward
 * is played, the message center entry is dropped, the row is redrawn through Parse, and listeners
 * and the activity notice are refreshed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class InviteActivityItem : MonoBehaviour {

    public Text index;
    public GameObject defaultIcon;
    public HeadImage icon;

    public GameObject prop;
    public Text eneryText;
    public GameObject enery;
    public GameObject eneryIcon;
    public GameObject moneyObj;
    public GameObject moneyObjIcon;
    public Text moneyText;

    public Text propText;
    public Image propImg;
    public GameObject propIcon;

    public GameObject petIcon;
    public GameObject pet;
    public Image petImage;
    public Text petText;

    public GameObject hook;
    public GameObject btn;
    public GameObject notInviteGO;

    /// <summary>
    /// Set by Parse; OnBtnClick and the reward helpers read it, so the button relies on Parse
    /// having run first.
    /// </summary>
    InviteInfo info;

    void Awake() {
        this.btn.GetComponentInChildren<Button>().onClick.AddListener(OnBtnClick);

        Utils.SetGreyStatusRecursively(this.notInviteGO, false);
    }

    void OnBtnClick() {
        WWWForm fields = new WWWForm();
        fields.AddField("id", "invite");
        fields.AddField("step", this.info.step);

        // The loading flag is cleared at the end of the callback on both the success and the
        // failure path.
        Global.loadingActive = true;
        HTTP.Submit("action/reward/", fields, (json) => {
            if (JsonUtils.GetRequestRet(json) == 0) {
                // Marking the shared InviteInfo rewarded before Parse and UpdateNotice lets both
                // of them see the claimed state.
                this.info.isRewarded = true;
                this.StartCoroutine(PlayReward());

                EventCenter.Invoke("DailyTaskRecord", Utils.Hash(
                "id", "friendComing"
                ));
                this.HandleMessageData(); //消息中心数据处理
                this.Parse(this.info);
                EventCenter.Invoke("InviteActivityUpdate", null);
                InviteModel.UpdateNotice();
            } else {
                NetUtils.BadNetwork();
            }
            Global.loadingActive = false;
        });
    }

    void HandleMessageData() {
        // The reward count drops on every successful claim, even when the message center window is
        // closed.
        MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount--; //奖励总数减一
        if (!MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIMessageCenter)) return;
        for (int i = 0, imax = MonoSingleton<MessageCenterMgr>.Instance.messageDataList.Count; i < imax; i++) {
            MessageData msgData = MonoSingleton<MessageCenterMgr>.Instance.messageDataList[i];
            if (msgData.type == MessageDataType.InviteActionReward) {
                if ((msgData as MessageData_InviteActionReward).index == info.step) {
                    // Only the first message whose index matches this step is removed; the break
                    // ends the loop right after the list has changed.
                    MonoSingleton<MessageCenterMgr>.Instance.messageDataList.Remove(msgData);
                    EventCenter.Invoke("OnHandleMessageData", null);
                    break;
                }
            }
        }
    }

    IEnumerator PlayReward() {
        int petId = JsonUtils.GetInt(this.info.reward, "petId", 0);
        // Pet rewards close the task center and hand off to Pet.GainPet; any other reward waits
        // for its display to finish before the food reward event is raised.
        if (petId > 0) {
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UITaskCenter, null);
            Pet.GainPet(petId);
        } else {
            yield return MonoSingleton<RewardMgr>.Instance
                .GetDisplayParamsForIncrement(this.info.reward).Display()
                    .WaitForComplete();
            EventCenter.Invoke("UnionShowGetFoodReward", null);
        }
    }

    public void Parse(InviteInfo info) {
        // All reward widgets are hidden first so a reused row keeps no icons from a previous step;
        // SetReward turns the matching ones back on.
        this.prop.SetActive(false);
        this.pet.SetActive(false);
        this.enery.SetActive(false);
        this.moneyObj.SetActive(false);
        this.moneyObjIcon.SetActive(false);
        this.eneryIcon.SetActive(false);
        this.petIcon.SetActive(false);
        this.propIcon.SetActive(false);
        this.info = info;

        // No uid means nobody has joined for this step yet, so the row shows the localized step
        // text instead of a name.
        if (string.IsNullOrEmpty(info.uid)) {
            this.index.text = string.Format(Language.GetText("UI.activities.step"), info.step);
            this.defaultIcon.SetActive(true);
            this.icon.gameObject.SetActive(false);
        } else {
            this.index.text = Utils.ShortenNick(info.friendData.name, 4);

            // A joined player who is in neither the friend nor the union list keeps the default
            // icon.
            bool IsFriend = MonoSingleton<FriendMgr>.Instance.HasFriendIncludingUnion(info.friendData.uid);

            this.defaultIcon.SetActive(!IsFriend);
            this.icon.gameObject.SetActive(IsFriend);

            if (IsFriend) {
                this.icon.SetHead(info.friendData.headUrl, null);
                this.hook.SetActive(info.isRewarded);
                this.btn.SetActive(!info.isRewarded);
            }
        }

        bool IsExistFriend = ! (string.IsNullOrEmpty (info.uid));

        // The hook and button states set after SetReward apply in every case: the button shows
        // only for a joined, unclaimed step.
        SetReward();
        this.hook.SetActive(info.isRewarded);

        this.notInviteGO.SetActive(!IsExistFriend);

        this.btn.SetActive(IsExistFriend && ! info.isRewarded);
    }


    void SetReward() {
        if (info.reward == null) return;

        long money = 0;
        int tili = 0;

        foreach (string key in info.reward.Keys) {
            // Any key other than money, tili and petId fills the single prop slot, so when there
            // are several such keys the last one enumerated is shown.
            if (key != "money" && key != "tili" && key != "petId") {
                this.propImg.sprite = Global.userData.GetUserPropertyData(key).IconSprite;
                this.propImg.SetNativeSize();

                this.propIcon.SetActive(true);

                // A vip reward gets a day suffix, e.g. a vip value of 3 shows as "3天".
                string addValue = string.Format("{0}" + (key == "vip" ? "天" : string.Empty), JsonUtils.GetInt(info.reward, key, 0));
                this.propText.text = addValue;
                this.prop.SetActive(true);
            } else {
                if (key == "money") money = JsonUtils.GetLong(info.reward, key, 0L);
                if (key == "tili") tili = JsonUtils.GetInt(info.reward, key, 0);

                if (key == "petId") {
                    if (JsonUtils.GetInt(info.reward, "petId", 0) > 0) {
                        this.petImage.sprite = Global.assets.petAndPropIcon.GetSprite(
                        (ConfirmMsgType) JsonUtils.GetInt(info.reward, "petId", 0));

                        this.petIcon.SetActive(true);

                        this.petText.text = string.Format("x1");
                        this.pet.SetActive(true);
                    }
                }
                // Money and energy widgets appear only for positive amounts.
                if (money > 0) {
                    this.moneyText.text = Utils.ShortenMoney(money, false);
                    this.moneyObj.SetActive(true);
                    this.moneyObjIcon.SetActive(true);
                }
                if (tili > 0) {
                    this.eneryText.text = tili.ToString();
                    this.enery.SetActive(true);
                    this.eneryIcon.SetActive(true);
                }
            }
        }
    }
}
