/*
 * Shows one reward box in a row of boxes unlocked by star count. SetData binds a StarBoxData and
 * the box's position in the row. ShowBox reveals the box with a delayed, staggered animation that
 * depends on the reward status. OnClickButton acts on the same status: a locked box opens the
 * reward preview in its parent, a claimable box requests the reward from the server, and a claimed
 * box shows a tip. Data must be set before ShowBox, UpdateState or OnClickButton is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class StarUpBox : MonoBehaviour
{
	public Text starNum;
	public Image okImage;
	public Image boxImage;
	public Image shadowImage;
	public SevenDaysStarPanel Mparent;
	public Animator animator;
	public StarBoxData Data;

	int index;

	private void Awake()
	{
		// The animator stays off until ShowBox turns it on, so the boxes do not animate before
		// they are revealed.
		animator.enabled = false;
		shadowImage.gameObject.SetActive (false);
    }

	// 初始化数据
    public void ResetData()
	{
		boxImage.gameObject.SetActive (false);
		if(animator){
			animator.enabled = false;
		}
		shadowImage.gameObject.SetActive (false);
	}

	public void SetData(StarBoxData data, int _index)
	{
		// A null data leaves the previous Data and index in place.
		if (data == null) {
			return;
		}
		index = _index;
		Data = data;
		starNum.text = data.star.ToString();
		okImage.gameObject.SetActive (data.status == (int)StarUpRewardStatus.Get);
	}

	public void UpdateState(){
		switch ((StarUpRewardStatus)Data.status) {
		case StarUpRewardStatus.No:
			animator.SetTrigger ("idle");
			break;
		case StarUpRewardStatus.Can:
			animator.SetTrigger ("reward");
			break;
		case StarUpRewardStatus.Get:
			animator.enabled = false;
			break;
		}
	}


	IEnumerator SetStatus(){
		yield return new WaitForSeconds (0.1f);
		shadowImage.gameObject.SetActive (true);
		yield return new WaitForSeconds (0.5f);
		switch ((StarUpRewardStatus)Data.status) {
		case StarUpRewardStatus.No:
			// Locked boxes start their idle animation one after another; for example, index 3
			// waits an extra 0.6 s, which is 1.2 s after ShowBox.
			yield return new WaitForSeconds (0.1f * index * 2);
			animator.SetTrigger ("idle");
			break;
		case StarUpRewardStatus.Can:
			animator.SetTrigger ("reward");
			break;
		case StarUpRewardStatus.Get:
			animator.enabled = true;
			break;
		}
	}

	public void ShowBox(){
		boxImage.gameObject.SetActive (true);
		animator.enabled = true;
		StartCoroutine (SetStatus ());
		// Claimed boxes also grow the ok mark to full scale, 0.2 s after the reveal.
		if(Data.status == (int)StarUpRewardStatus.Get){
			StartCoroutine (ShowOk ());
		}
	}

	IEnumerator ShowOk(){
		yield return new WaitForSeconds (0.2f);
		okImage.transform.DOScale (1f, 0.3f).SetEase (Ease.OutBack);
	}

	public void OnClickButton()
	{
		switch ((StarUpRewardStatus)Data.status) {
		case StarUpRewardStatus.No:
			Mparent.ShowRewardPanel (this);
			break;
		case StarUpRewardStatus.Can:
			GetReward ();
			break;
		case StarUpRewardStatus.Get:
			TopTip.Show (Language.GetText ("Common.hasClaim"));
			break;
		}
	}

	void GetReward(){
		WWWForm form = new WWWForm ();
		form.AddField ("id","starUp");
		form.AddField ("star",Data.star);
		// The loading flag is cleared in the callback on both success and failure.
		Global.loadingActive = true;
		HTTP.Submit ("action/reward/", form, (json) => {
			// A ret of 0 means the claim succeeded: the box's rewards are displayed with "box"
			// plus the index as the source, and the stored box data for this index is updated.
			if (JsonUtils.GetRequestRet (json) == 0) {
				RewardMgr.Instance.GetDisplayParamsForIncrement(Data.rewardJson).MultipleWithBox(string.Empty, "box" + index).Display();
				SevenDaysStarData.Instance.UpdateBoxData(index);
			} else {
				NetUtils.BadNetwork ();
			}
			Global.loadingActive = false;
		});
	}
}
