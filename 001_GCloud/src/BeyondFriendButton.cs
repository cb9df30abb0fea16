using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button in the left activity column for the friend-beating target; a click opens the reward
/// panel of the friend to beat.
/// </summary>
public class BeyondFriendButton : MonoBehaviour
{
    void Awake()
    {
        UILeftPanel.SetActParent(transform);
        GetComponent<Button>().onClick.AddListener(BeyondFriendController.Instance.ShowBeyondRewardPanel);
    }
}
