/*
 * Fills the help panel's fixed reward slots from the union's dinner reward list each time the
 * panel opens.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;

public class UIUnionTaskHelpPanel : UnionUIBase
{
    public Button CloseBtn;

    public UIUnionHelpReardItem[] helpRewards;

    List<UnionTaskRewardData> rewards;

    public override void Awake()
    {
        base.Awake();
        CloseBtn.onClick.AddListener(OnCloseClick);
    }

    public override void InitData(params object[] args)
    {
        base.InitData(args);
        SetBackInfo(OnCloseClick);
        rewards = UnionManager.Instance.UnionData.DinnerRewardList;
        // Stops at the shorter of the two, so extra slots keep their earlier content and extra
        // rewards are not shown.
        for (int i = 0; i < helpRewards.Length && i < rewards.Count; i++)
        {
            helpRewards[i].SetData(rewards[i]);
        }
    }

    private void OnCloseClick()
    {
        Hiding();
    }
}
