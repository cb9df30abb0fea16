/*
 * Shows a popup about the friend-invite reward and claims that reward from the server. One
 * instance is loaded lazily from an asset by Initialize, which ShowCoroutine runs while
 * Global.locked is set. ShowInternal then stores the close callback, starts the popup animation
 * and announces the window through EventCenter. Awake builds the tip rows once, when the prefab is
 * instantiated. GetReward submits the claim, hides the popup and, on success, plays the reward
 * through PlayReward. Closing goes through HideInternal, which runs the stored callback once the
 * hide has finished.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LitJson;
using XLua;

[Hotfix]
public class UIfriendsGetReward : MonoBehaviour {

    public GameObject itemPrefab;

    /// <summary>
    /// Indices into the localized tip array: slot 0 is always tip 0, and slot 1 depends on the
    /// reward state.
    /// </summary>
    int[] tips = new int[2];

    static GameAssetRequest requestMain = null;
    static UIfriendsGetReward mInstance = null;
    Popup popup = null;
    UnityAction onCloseCallback = null;

    public static bool active {
        get {
            return mInstance != null && mInstance.gameObject.activeInHierarchy;
        }
    }

    void Awake() {
        popup = gameObject.GetComponent<Popup>();
        ShowRewardDescList();
    }
    void ShowRewardDescList() {
        tips[0] = 0;
        // Tip 1 is shown when friend data exists and rewardTag is false; otherwise tip 2 is shown.
        // For example, null FriendsData gives tips = {0, 2}.
        tips[1] = ( FriendsController.GetInstance().FriendsData != null && !FriendsController.GetInstance().FriendsData.rewardTag ) ? 1 : 2;
        String[] strs = Language.GetArray("UI.friends.reward.tips");

        Transform contentTransform = this.transform.FindChild("Content");

        Hashtable data = new Hashtable();
        GameObject item = null;

        UIGroupAppear uiga = this.GetComponent<UIGroupAppear>();
        // Four slots: the heading text, one slot for each of the two tip rows, then the OK button.
        // The size matches the two entries in tips.
        uiga.items = new GameObject[4];
        uiga.items[0] = transform.FindChild("Content/Text").gameObject;
        for (int i = 0; i < tips.Length; i++) {
            item = GameObject.Instantiate(itemPrefab);
            item.name = i.ToString();
            // The same Hashtable is reused for every row, and it is filled just before
            // BroadcastMessage, so each row gets its own text at that moment.
            data["text"] = strs[tips[i]];
            item.BroadcastMessage("updateData", data);
            item.transform.SetParent(contentTransform, false);
            uiga.items[i + 1] = item;
        }
        uiga.items[uiga.items.Length - 1] = transform.FindChild("OK").gameObject;
    }

    public static IEnumerator Initialize() {
        if (mInstance == null) {
            requestMain = GameAssets.LoadAsync<GameObject>("InviteFriend/UI_friends_GetReward");
            // Waits for the asset load to finish before the prefab is instantiated.
            yield return requestMain;

            GameObject go = (GameObject)GameObject.Instantiate(requestMain.asset as GameObject);
            go.name = "UI_friends_GetReward";
            mInstance = go.GetComponent<UIfriendsGetReward>();
        }
    }
    public static void Show(UnityAction onClose = null, bool inviteImmediate = false) {
        CoroutineProxy.Start(ShowCoroutine(onClose, inviteImmediate));
    }
    public static IEnumerator ShowCoroutine(UnityEngine.Events.UnityAction onClose = null, bool inviteImmediate = false) {
        if (mInstance == null) {
            // Global.locked is held while the asset loads, and only when an instance has to be
            // created.
            Global.locked = true;
            yield return Initialize();
            Global.locked = false;
        }

        mInstance.ShowInternal(onClose, inviteImmediate);
    }

    void ShowInternal(UnityEngine.Events.UnityAction onClose = null, bool inviteImmediate = false) {
        onCloseCallback = onClose;
        CoroutineProxy.Start(popup.Show());

        BackInfo info = new BackInfo(this.name);
        // Registering OnBtnBackHide lets back navigation close this popup.
        info.close = OnBtnBackHide;
        EventCenter.Invoke("WindowChange", info);

        EventCenter.Invoke("UpdateNoticeNum", null);
    }

    public void OnBtnBackHide() {    
        if (mInstance != null)
        {
            CoroutineProxy.Start(HideInternal());
        }
    }

    public IEnumerator HideInternal() {
        // An already hidden popup is skipped, so repeated close requests send no second
        // CloseWindow event.
        if (popup != null && popup.visible) {
            BackInfo info = new BackInfo(this.name);
            EventCenter.Invoke("CloseWindow", info);

            yield return popup.Hide();

            // The callback is cleared before it is invoked, so a later hide cannot run it again.
            UnityAction callback = onCloseCallback;
            onCloseCallback = null;
            if (callback != null) {
                callback();
            }
        }
    }

    public void GetReward() {
        EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id","invite"));
        // Result 0 hides the popup, marks the data rewarded and plays the reward. Result 1 marks
        // the data rewarded and calls Route without playing a reward. Any other code is handed to
        // BadNetwork.
        HTTP.Submit("userinvite/sendReward",null, (json) => {
        int ret = JsonUtils.GetRequestRet(json);
        if (ret == 0) {
            OnBtnBackHide();
            FriendsController.GetInstance().SetFriendsDataIsRewarded(true);
            CoroutineProxy.Start(PlayReward(json));
        } else if (ret == 1) {
            FriendsController.GetInstance().SetFriendsDataIsRewarded(true);
            FriendsController.GetInstance().Route(null, ShopType.None);
            OnBtnBackHide();
        } else {
            NetUtils.BadNetwork();
        }
    } );
    }

    IEnumerator PlayReward(JsonData json) {
        // A response without "tili" goes straight to RewardMgr.
        if (!json.Keys.Contains("tili")) {
            MonoSingleton<RewardMgr>.Instance.ShowRewardForTotalValue(json);
        } else {
            string[] names = PropertyNames.GetPropertyNames();
            bool propertyValueChanged = false;
            {
                // Looks for any listed property name among the response keys and stops at the
                // first match.
                int i = 0, num = names.Length;
                while (i < num) {
                    if (json.Keys.Contains(names[i])) {
                        propertyValueChanged = true;
                        break;
                    }
                    i++;
                }
            }
            if (!propertyValueChanged) {
                // Only a response that has "tili" and none of the listed property keys plays the
                // camera and then the energy effect.
                yield return Global.camera.Play(CameraStatus.Play, 0f);

                // The current energy is the fallback. For example, current energy 30 and tili 50
                // send tmpEnergy 20 and energy 50.
                int TmpEnergy = JsonUtils.GetInt(json, "tili", Global.userData.Energy.ValueInt);
                EventCenter.Invoke("AddEnergyEffect", Utils.Hash("tmpEnergy", TmpEnergy - Global.userData.Energy.ValueInt, "energy", TmpEnergy, "stype", "tili"));
            } else {
                MonoSingleton<RewardMgr>.Instance.ShowRewardForTotalValue(json);
            }
        }
    }
}
