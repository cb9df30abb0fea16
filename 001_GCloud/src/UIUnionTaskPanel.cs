using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Task tab of the guild panel: the day's guild tasks and the meal reward, in two sub-tabs, with
/// buttons for refreshing tasks, the rules and the members' contribution ranking.
/// </summary>
public class UIUnionTaskPanel : MonoBehaviour
{
    //子页签：0 任务，1 聚餐奖励
    [SerializeField] private GameObject[] _tabContents;
    [SerializeField] private GameObject[] _tabSelected;
    [SerializeField] private UIUnionTaskItem[] _items;
    [SerializeField] private Button _btnReward;

    private int _tabIndex;

    void Awake()
    {
        EventCenter.AddListener("RefreshUnionTask", OnRefreshTask);
        EventCenter.AddListener("UnionCanReward", OnCanReward);
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("RefreshUnionTask", OnRefreshTask);
        EventCenter.RemoveListener("UnionCanReward", OnCanReward);
    }

    public void Show(int tabIndex)
    {
        gameObject.SetActive(true);
        OnTabClick(tabIndex);
        ShowTasks();
        OnCanReward(null);
    }

    /// <summary>
    /// The guild panel passes whether the task tab is the selected one.
    /// </summary>
    public void Hide(bool isShow)
    {
        gameObject.SetActive(isShow);
    }

    public void ResetData()
    {
        StopAllCoroutines();
        foreach (var item in _items)
        {
            item.gameObject.SetActive(false);
        }
    }

    public void OnTabClick(int index)
    {
        _tabIndex = Mathf.Clamp(index, 0, _tabContents.Length - 1);
        for (int i = 0; i < _tabContents.Length; i++)
        {
            _tabContents[i].SetActive(i == _tabIndex);
            _tabSelected[i].SetActive(i == _tabIndex);
        }
    }

    /// <summary>
    /// One row per task, in server order; extra rows stay hidden.
    /// </summary>
    private void ShowTasks()
    {
        var tasks = UnionManager.Instance.UnionTaskData.GetTaskData();
        for (int i = 0; i < _items.Length; i++)
        {
            _items[i].gameObject.SetActive(i < tasks.Count);
            if (i < tasks.Count)
            {
                _items[i].SetData(tasks[i]);
            }
        }
    }

    private void OnRefreshTask(object obj)
    {
        UnionManager.Instance.UnionTaskData.SetTaskData(obj as JsonData);
        ShowTasks();
    }

    private void OnCanReward(object obj)
    {
        Utils.SetButtonLocked(_btnReward, !UnionManager.Instance.CanReward);
    }

    public void OnBtnRewardClick()
    {
        if (!UnionManager.Instance.CanReward)
        {
            return;
        }
        UnionRequest.UnionGetRewardRequest(UnionManager.Instance.UnionId, json =>
        {
            UnionManager.Instance.SetCanReward(false);
            MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForIncrement(JsonUtils.GetJson(json, "data")).Display();
        });
    }

    public void OnBtnRefreshClick()
    {
        UnionUIManager.GetInstance().Load(UnionUIName.UIUnionRefreshTask);
    }

    public void OnBtnHelpClick()
    {
        UnionUIManager.GetInstance().Load(UnionUIName.UnionTaskHelpPanel);
    }

    public void OnBtnMyRankClick()
    {
        UnionUIManager.GetInstance().Load(UnionUIName.UIUnionTaskMyRank);
    }
}
