/// <summary>
/// Whether meal rewards are left to claim, from the meal level reached and the rewards already
/// claimed (UnionManager.RewardLevel).
/// </summary>
public class UnionSelectRewardUtils : CSharpSingleton<UnionSelectRewardUtils>
{
    public static UnionSelectRewardUtils GetInstance()
    {
        return Instance;
    }

    /// <summary>
    /// dinnerLevel is the next meal, so meals 1 to dinnerLevel - 1 carry a reward: level 3 with one
    /// reward claimed leaves one.
    /// </summary>
    public void SetCanReward(int dinnerLevel, ref bool canReward)
    {
        canReward = UnionManager.Instance.RewardLevel < dinnerLevel - 1;
    }
}
