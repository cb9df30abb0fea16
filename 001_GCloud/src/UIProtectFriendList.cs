/*
 * A window listing the friends in FunPropMgr's protectFriendList, showing the player's count of
 * Protect props and offering buttons to buy more or read the rules. OnInit wires the buttons and
 * caches widgets by child name. OnOpen fills in the count and switches between the list and a
 * no-friends tip. While messages are registered, FunProp_ProtectChanged refreshes the count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIProtectFriendList : UIWin {
    private Text _propNumText;
    private GameObject _noFriendTipsGO;
    private FriendsListWrapper _friendsListWrapper;
    private List<ProtectPropFriendData> _friendList;

    protected override void OnInit() {
        base.OnInit();
        InitUI(_transform.Find("Content"));
    }

    private void InitUI(Transform contentTrans) {
        contentTrans.Find("Close").GetComponent<Button>().onClick.AddListener(() => {
            Close(null);
        });
        InitInnerUI(contentTrans.Find("Inner"));

    }

    /// <summary>
    /// Children are matched by exact name, and any other name is skipped. SetPropNum and
    /// ShowContent need PropNum, FriendsListWrapper and NoFriendTips to exist. Both PropNum and
    /// BuyBtn open the buy screen.
    /// </summary>
    private void InitInnerUI(Transform innerTrans) {
        for (int i = 0; i < innerTrans.childCount; i++) {
            Transform innerElem = innerTrans.GetChild(i);
            switch (innerElem.name) {
                case "PropNum":
                    _propNumText = innerElem.Find("Num").GetComponent<Text>();
                    innerElem.GetComponent<Button>().onClick.AddListener(GoToBuyProtectProp);
                    break;
                case "BuyBtn":
                    innerElem.GetComponent<Button>().onClick.AddListener(GoToBuyProtectProp);
                    break;
                case "Rules":
                    innerElem.GetComponent<Button>().onClick.AddListener(() => {
                        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIProtectPropRules));
                    });
                    break;
                case "FriendsListWrapper":
                    _friendsListWrapper = innerElem.GetComponent<FriendsListWrapper>();
                    break;
                case "NoFriendTips":
                    _noFriendTipsGO = innerElem.gameObject;
                    break;
            }
        }
    }

    protected override void OnMsgInit() {
        base.OnMsgInit();
        EventCenter.AddListener("FunProp_ProtectChanged", OnProtectPropNumChange);
    }

    protected override void OnMsgRemove() {
        base.OnMsgRemove();
        EventCenter.RemoveListener("FunProp_ProtectChanged", OnProtectPropNumChange);
    }

    protected override void OnOpen(object openParams) {
        base.OnOpen(openParams);
        SetPropNum();
        _friendList = MonoSingleton<FunPropMgr>.Instance.protectFriendList;
        ShowContent();
    }

    /// <summary>
    /// The wrapper receives a ToArray snapshot even when the list is empty; with no friends, the
    /// list is hidden and the tip is shown instead. Later changes to the list only appear after
    /// another call.
    /// </summary>
    private void ShowContent() {
        bool hasFriend = _friendList.Count > 0;
        _noFriendTipsGO.SetActive(!hasFriend);
        _friendsListWrapper.gameObject.SetActive(hasFriend);
        _friendsListWrapper.SetData(_friendList.ToArray(), null);
    }

    private void SetPropNum() {
        _propNumText.text = MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Protect).ItemNum.ToString();
    }

    /// <summary>
    /// Does a case-insensitive substring match on friend names and returns a new list. For example,
    /// "AL" matches both "Alice" and "Sal", and an empty keyword matches every friend.
    /// </summary>
    private List<ProtectPropFriendData> GetFriendsByName(string keyWord) {
        keyWord = keyWord.ToLower();
        List<ProtectPropFriendData> tempData = new List<ProtectPropFriendData>();
        for (int i = 0; i < _friendList.Count; i++) {
            if (_friendList[i].friendData.name.ToLower().Contains(keyWord)) {
                tempData.Add(_friendList[i]);
            }
        }
        return tempData;
    }

    private void GoToBuyProtectProp() {
        UIFunPropDetail.Show(new FunPropData_Protect(), new FunPropUseParam(true,true));
    }

    private void OnProtectPropNumChange(object args) {
        SetPropNum();
    }

}
