/*
 * Loads the panel prefab once, keeps it in a static instance, and on each Show registers it as a
 * window and opens the popup. The friend list is fetched again when nothing is cached or the last
 * good fetch is at least 3 minutes old. Picking a friend hides the panel and enters that friend
 * through AngryBirdContext.
 */
using System.Collections;
using LitJson;
using UnityEngine;

public class AngryBirdFriendPanel : MonoBehaviour
{
    private static AngryBirdFriendPanel mInstance;

    /// <summary>
    /// Kept static so OnDestroy can unload the prefab asset.
    /// </summary>
    private static GameAssetRequest request;

    public Popup popup;

    public GameObject loading;

    public GameObject noFriends;

    public FriendsListWrapper friendList;

    private FriendsItemData[] datas;

    private float lastRequestTime;

    private void Start()
    {
        Instantiate(Global.assets.loadingPrefab).transform.SetParent(loading.transform,false);
    }

    private void OnDestroy()
    {
        request.Unload();
    }

    private static JumpFormType _formType;

    public static IEnumerator Show(JumpFormType formType = JumpFormType.None)
    {
        if (mInstance == null)
        {
            // Stays locked while the prefab loads asynchronously, and is released after
            // instantiation.
            Global.locked = true;
            request = GameAssets.LoadAsync<GameObject>("AngryBird/AngryBirdFriendPanel");
            yield return request;
            GameObject go = GameObject.Instantiate(request.asset as GameObject);
            mInstance = go.GetComponent<AngryBirdFriendPanel>();
            Global.locked = false;
        }
        // Kept static, so ShowInternal reads the value from the latest Show call.
        _formType = formType;
        yield return mInstance.ShowInternal();
    }

    IEnumerator ShowInternal()
    {
        BackInfo info = new BackInfo(name);
        info.close = Hide;
        // Hide is passed as the close callback, so back navigation closes the panel through the
        // same path.
        EventCenter.Invoke("WindowChange", info);

        // The popup animation is not awaited, so the request starts at once.
        CoroutineProxy.Start(popup.Show());
        // Example: the last success was at 100s. Showing at 250s (150 < 180) reuses the list, and
        // showing at 300s fetches again. lastRequestTime only changes on success, so a failed
        // fetch is retried on the next Show.
        if (datas == null || Time.time - lastRequestTime >= 3*60)
        {
            friendList.gameObject.SetActive(false);
            noFriends.gameObject.SetActive(false);
            loading.SetActive(true);
            bool isFind = false;
            HTTPOperation reqeust = HTTP.Submit("slingshot/friends/");
            yield return reqeust;
            JsonData json = reqeust.GetJsonData();
            // A return code of 0 counts as success.
            if (JsonUtils.GetRequestRet(json) == 0)
            {
                lastRequestTime = Time.time;
                JsonData[] data = JsonUtils.GetArray(json, "data");
                if (data == null || data.Length == 0)
                {
                    noFriends.gameObject.SetActive(true);
                    friendList.SetData(null,OnEnterFriend);
                    isFind = false;
                }
                else
                {
                    datas = new FriendsItemData[data.Length];
                    for (int i = 0; i < data.Length; i++)
                    {
                        datas[i] = new FriendsItemData(data[i]);
                        // isFind becomes true if any union friend can be shot.
                        if (datas[i].friendData.friendType == FriendType.union 
                            && datas[i].canShot)
                        {
                            isFind = true;
                        }
                    }
                    friendList.SetData(datas, OnEnterFriend);
                }
            }
            else
            {
                // On failure, the previous list is shown again.
                NetUtils.BadNetwork();
            }
            friendList.gameObject.SetActive(true);
            loading.SetActive(false);
            // Only applies when opened from a union task. The tip also shows after a failed
            // request, because isFind stays false.
            if (_formType == JumpFormType.UnionTask && !isFind)
            {
                TopTip.Show(Language.GetText("union.task.noangry"));
            }
        }       
    }

    public void Hide()
    {
        BackInfo info = new BackInfo(mInstance.name);
        EventCenter.Invoke("CloseWindow", info);
        CoroutineProxy.Start(popup.Hide());
    }

    private void OnEnterFriend(FriendsItemData data)
    {
        // The panel is hidden before entering the friend's scene.
        Hide();
        CoroutineProxy.Start(AngryBirdContext.Instance.EnterFriend(data.uid));
    }
}
