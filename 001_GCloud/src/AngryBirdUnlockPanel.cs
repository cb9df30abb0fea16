/// <summary>
/// Opening this window sends an ActivitiesUpdate event turning the AngryBirdEnter notice off.
/// </summary>
public class AngryBirdUnlockPanel : UIWin
{
	protected override void OnOpen(object openParams)
	{
		EventCenter.Invoke("ActivitiesUpdate",Utils.Hash("id", "AngryBirdEnter", "notice", false));
	}
}
