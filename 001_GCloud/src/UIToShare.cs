/*
 * Asks whether to share for the island's share reward, showing the reward count and property name,
 * and closes on either button after fading out.
 */
using UnityEngine.UI;

public class UIToShare : UIWin
{
	public Button CancelBtn;

	public Button ShareBtn;

	public Text Desc;

	public FadeImage fadeImage;

	protected override void OnInit()
	{
		base.OnInit();
		CancelBtn.onClick.AddListener(OnCancelBtn);
		ShareBtn.onClick.AddListener(OnShareBtn);
		fadeImage.FadeIn();
	}

	protected override void OnOpen(object openParams)
	{
		base.OnOpen(openParams);
		Desc.text = string.Format(Language.GetText("ui.toshare.tips"), Global.islandData.shareRewardNum, Global.userData.GetUserPropertyData(Global.islandData.shareRewardKey).PropertyName);
	}

	private void OnCancelBtn()
	{
		fadeImage.FadeOut();
		// Cancel closes with false and share with true, matching the bool that ToShareCallBack
		// reads.
		Close(false);
	}

	private void OnShareBtn()
	{
		fadeImage.FadeOut();
		Close(true);
	}
}
