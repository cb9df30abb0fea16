/*
 * One row of the dungeon reward list. ChangeItemStatus shows one of three controls by the entry's
 * type string, and Get sends a getreward request for this row's dungeonId. On success the callback
 * sends the assist-reward event, hides the list, shows the reward in a box and records the daily
 * task.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDungeonRewardItem : MonoBehaviour
{
    public string dungeonId;
    public string nick;
    public int damage;
    public string fbpic;

    public Text text;
    [SerializeField]
    private GameObject btn;
    [SerializeField]
    private GameObject claim;
    [SerializeField]
    private GameObject noClaim;

    public void ChangeItemStatus(int index)
    {
        // A type that matches none of the three strings leaves all three controls hidden.
        btn.SetActive(DungeonData.dataBase.rewardInfo[index].type == "reward");
        claim.SetActive(DungeonData.dataBase.rewardInfo[index].type == "rewardDone");
        noClaim.SetActive(DungeonData.dataBase.rewardInfo[index].type == "rewardOut");
    }

    public void Get()
    {
        Global.loadingActive = true;
        DungeonSceneManager.Request(DungeonData.Classify.getreward, Utils.Hash("id", dungeonId), RequestCallback);
    }

    void RequestCallback(int ret, DungeonData.Classify type)
    {
        // The loading indicator is cleared first, so it goes off on failure too; a failure then
        // returns with no message.
        Global.loadingActive = false;

        if (ret != 0)
        {
            return;
        }

        EventCenter.Invoke("DungeonGetAssistReward", null);

        // The list is hidden before the reward display opens over it.
        UIDungeonRewardList.mInstance.Hide();

        MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForIncrement(DungeonData.dataBase.claimReward.rewardJson).MultipleWithBox(string.Empty, "box3").Display();
        //DailyTask
        EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "finishDun"));
    }
}
