/*
 * Turns a button click into opening the island view for one leaderboard entry, hiding the
 * leaderboard panel first.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardCheckBtn : MonoBehaviour
{
    public LeaderboardListItem instance;

    void OnEnable()
    {
        GetComponent<Button>().onClick.AddListener(OnBtnClick);
    }

    void OnDisable()
    {
        GetComponent<Button>().onClick.RemoveAllListeners();
    }

    void OnBtnClick()
    {
        // A positive head id is passed as "local+" plus the id; otherwise the entry's head URL is
        // passed.
        CheckIslandInfo info = new CheckIslandInfo(instance.data.uid, instance.data.name, (instance.data.head > 0 ? "local+" + instance.data.head : instance.data.headUrl), instance.data.isVIP, instance.data.star, instance.onCheckIslandBack);
        LeaderboardPanel.Hide();
        CoroutineProxy.Start(UICheckIsland.CheckIsland(info, false));
    }
}
