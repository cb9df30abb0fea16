/*
 * Drives a reward popup: the reward sprite, the amount text and its styling, the extra-energy
 * line, and show and hide animator triggers. SetReward runs SetRewardImg through CoroutineProxy:
 * the sprite is loaded, the object activated and "chuxian" triggered. HideAnimation triggers
 * "xiaoshi" and returns only when that state has played to its end, so callers can yield on it
 * before hiding the popup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIEffect : MonoBehaviour
{
	public Text msg;

	public GameObject UI;

	public Button btnHide;

	public GameObject extraEnergy;

	[SerializeField]
	private Image rewardImg;

	[SerializeField]
	private GameObject imgNumRoot;

	[SerializeField]
	private GameObject imgNumTemplate;

	[SerializeField]
	private Font fontYellow;

	[SerializeField]
	private Material materialYellow;

	[SerializeField]
	private Font fontGreen;

	[SerializeField]
	private Material materialGreen;

	[SerializeField]
	private Animator animator;

	public PropSpineController spineController;

	public FadeImage mask;

	public void SetExtraEnergyNum(int num)
	{
		// Hidden for zero or negative counts; the text is only written while shown, with num as
		// the format argument.
		this.extraEnergy.SetActive(num > 0);
		if (!this.extraEnergy.activeSelf)
		{
			return;
		}
		this.extraEnergy.GetComponentInChildren<Text>().text = string.Format(Language.GetText("UI.actionBonusExplain.vipEnergy.left"), num);
	}

	public void SetReward(string type)
	{
		// Runs on CoroutineProxy rather than this component, which cannot start coroutines while
		// inactive; SetRewardImg activates it.
		CoroutineProxy.Start(this.SetRewardImg(type));
	}

	public void SetRewardNum(string strMsg, bool isEnergy)
	{
		this.msg.text = strMsg;
		// Energy amounts use the green font and material, all others yellow.
		if (isEnergy)
		{
			this.msg.font = this.fontGreen;
			this.msg.material = this.materialGreen;
		}
		else
		{
			this.msg.font = this.fontYellow;
			this.msg.material = this.materialYellow;
		}
	}

	public IEnumerator HideAnimation()
	{
		this.animator.SetTrigger("xiaoshi");
		// One frame passes so the animator takes the trigger before its state is read.
		yield return null;
		// Waits for the transition on layer 0, then until the hide state reaches its end.
		while (this.animator.IsInTransition(0) || this.animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
		{
			yield return null;
		}
		yield break;
	}

	private IEnumerator SetRewardImg(string rewardName)
	{
		yield return RewardImgLoader.Load(rewardName);
		this.rewardImg.sprite = RewardImgLoader.SpriteLoaded;
		if (!base.gameObject.activeInHierarchy)
		{
			// Activated before the trigger so the animator is running when it is set.
			base.gameObject.SetActive(true);
		}
		this.animator.SetTrigger("chuxian");
		yield break;
	}
}
