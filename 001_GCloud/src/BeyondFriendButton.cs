using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button in the left activity column for the friend-beating target; a click opens the reward
/// panel of the friend to beat.
/// </summary>
public class BeyondFriendButton : MonoBehaviour
{
    static GameAssetRequest request;
    static BeyondFriendButton mInstance;

    public static IEnumerator Initialize()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Common/ActCenter/BeyondFriendButton");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<BeyondFriendButton>();
        }
    }

    void Awake()
    {
        UILeftPanel.SetActParent(transform);
        GetComponent<Button>().onClick.AddListener(BeyondFriendController.Instance.ShowBeyondRewardPanel);
    }

    void OnDestroy()
    {
        request.Unload();
    }
}
