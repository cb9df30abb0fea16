/*
 * Loads the invite window once and keeps one shared instance. Init also shows the popup, registers
 * its close with the back system and fills the list. The rows come from
 * DungeonData.dataBase.friendsInviteInfo, filled by a server request or, during the invite guide,
 * without one. The invite button sends a single request for every friend who has reached the
 * island, marks hasInvite and closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Popup that lists the friends who can join the player's dungeon and invites them all with one
/// button.
/// </summary>
public class UIDungeonInvite : MonoBehaviour
{
    public static UIDungeonInvite mInstance;
    public Popup popup;
    public GameObject loading;
    public Transform listRoot;
    public GameObject itemPrefab;
    public Button inviteBtn;
    public GameObject closeBtn;
    private static GameAssetRequest request;
    private List<GameObject> items = new List<GameObject>();

    public static IEnumerator Init()
    {
        if (mInstance == null)
        {
            // The lock covers only the prefab load; a second Init skips it and just shows the
            // popup again.
            Global.locked = true;
            request = GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonInvite");
            yield return request;
            mInstance = (Instantiate(request.asset as GameObject) as GameObject).GetComponent<UIDungeonInvite>();
            Global.locked = false;
        }
        yield return mInstance.popup.Show();
        BackInfo info = new BackInfo(mInstance.name);
        info.close = mInstance.Hide;
        EventCenter.Invoke("WindowChange", info);
        // The guide fills the list with its helper itself, so no request is sent then.
        if (DungeonInviteGuide.IsGuiding)
        {
            mInstance.Rebuild();
        }
        else
        {
            mInstance.loading.SetActive(true);
            DungeonSceneManager.Request(DungeonData.Classify.inviteList, null, mInstance.RequestCallback);
        }
    }

    void Awake()
    {
        inviteBtn.onClick.AddListener(Invite);
        loading.SetActive(false);
    }

    void OnDestroy()
    {
        mInstance = null;
        // request is static and nulled after unloading, so a later Init loads the prefab afresh.
        if (request != null)
        {
            request.Unload();
            request = null;
        }
    }

    void RequestCallback(int ret, DungeonData.Classify type)
    {
        loading.SetActive(false);
        if (ret != 0)
        {
            NetUtils.BadNetwork();
            return;
        }
        Rebuild();
    }

    void Rebuild()
    {
        // Old rows are destroyed first, so repeated rebuilds never double the list.
        foreach (var go in items)
        {
            Destroy(go);
        }
        items.Clear();
        foreach (var info in DungeonData.dataBase.friendsInviteInfo)
        {
            GameObject go = Instantiate(itemPrefab);
            go.transform.SetParent(listRoot, false);
            go.SetActive(true);
            // Nicks are shortened with a limit of 6 to fit the row.
            go.GetComponentInChildren<Text>().text = Utils.ShortenNick(info.friendData.name, 6);
            items.Add(go);
        }
        // The button is usable whenever any row exists, though Invite still sends only friends
        // with isMeetIsland.
        inviteBtn.interactable = items.Count > 0;
    }

    public Button GetInviteBtn()
    {
        return inviteBtn;
    }

    public void ActiveCloseBtn(bool active)
    {
        closeBtn.SetActive(active);
    }

    /// <summary>
    /// Invites every listed friend who has reached the needed island, then closes.
    /// </summary>
    public void Invite()
    {
        var uids = new List<string>();
        foreach (var info in DungeonData.dataBase.friendsInviteInfo)
        {
            if (info.isMeetIsland)
            {
                // Uids go in as text; for example uids 11, 12 and 15 are sent as list "11,12,15"
                // with all set to "1".
                uids.Add(info.uid.ToString());
            }
        }
        // When no friend qualifies, nothing is sent and hasInvite is left unchanged, but the
        // window still closes.
        if (uids.Count > 0)
        {
            DungeonSceneManager.Request(DungeonData.Classify.inviteFriend, Utils.Hash("list", string.Join(",", uids.ToArray()), "all", "1"), null);
            DungeonData.dataBase.hasInvite = true;
        }
        Hide();
    }

    public void Hide()
    {
        StartCoroutine(popup.Hide());
        BackInfo info = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", info);
    }
}
