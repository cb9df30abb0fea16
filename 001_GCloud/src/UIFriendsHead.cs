/*
 * Switches the friends header title by keeping exactly one of TitleFb and TitleSpins active.
 */
using UnityEngine;

public class UIFriendsHead : MonoBehaviour {
    public GameObject TitleFb;
    public GameObject TitleSpins;

    public void ShowFB()
    {
        TitleFb.SetActive(true);
        TitleSpins.SetActive(false);
    }

    public void ShowSpins()
    {
        TitleFb.SetActive(false);
        TitleSpins.SetActive(true);
    }

}
