/*
 * Popup listing up to four rewards and claiming them. Awake builds a fixed pool of four items.
 * Show fills them from the reward JSON's keys, hides the rest, tightens spacing as the count grows
 * and locks the button when exchange is not allowed. Reward posts the stored key to the server; on
 * success it displays the granted totals, updates AngryBirdContext data, calls onRewardSuccess and
 * hides.
 */
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AngryBirdRewardPanel : MonoBehaviour
{
	public Popup popup;

	public GameObject itemPrefab;

	public HorizontalLayoutGroup layoutGroup;

	public Button rewardBtn;

	public UnityAction onRewardSuccess;

	private AngryBirdRewardItem[] items;

	private string rewardKey;

	private void Awake()
	{
		int num = 4;
		items = new AngryBirdRewardItem[num];
		for (int i = 0; i < num; i++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(itemPrefab);
			gameObject.transform.SetParent(layoutGroup.transform, false);
			items[i] = gameObject.GetComponent<AngryBirdRewardItem>();
		}
	}

	public void Show(string rewardKey, JsonData rewardInfo, bool canExchange)
	{
		this.rewardKey = rewardKey;
		int num = 0;
		foreach (string key in rewardInfo.Keys)
		{
			items[num].gameObject.SetActive(true);
			items[num].SetData(key, JsonUtils.GetInt(rewardInfo, key, 0));
			// Keys beyond the fourth are ignored.
			if (++num >= items.Length)
			{
				break;
			}
		}
		while (num < items.Length)
		{
			items[num++].gameObject.SetActive(false);
		}
		// Spacing follows the raw key count, so a count of 1 or above 4 keeps whatever spacing was
		// last set.
		switch (rewardInfo.Count)
		{
		case 2:
			layoutGroup.spacing = 64f;
			break;
		case 3:
			layoutGroup.spacing = 32f;
			break;
		case 4:
			layoutGroup.spacing = 12f;
			break;
		}
		Utils.SetButtonLocked(rewardBtn, !canExchange);
		BackInfo info = new BackInfo(base.name);
		info.close = Hide;
		// Registers with the window system so a generic close calls Hide.
		EventCenter.Invoke("WindowChange", info);
		CoroutineProxy.Start(popup.Show());
	}

	public void Hide()
	{
		BackInfo info = new BackInfo(base.name);
		EventCenter.Invoke("CloseWindow", info);
		CoroutineProxy.Start(popup.Hide());
	}

	public void Reward()
	{
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("id", "slingshot");
		wWWForm.AddField("options", rewardKey);
		Global.loadingActive = true;
		HTTP.Submit("action/reward/", wWWForm, delegate(JsonData json)
		{
			Global.loadingActive = false;
			// A nonzero result reports a network problem and leaves the panel open.
			if (JsonUtils.GetRequestRet(json) == 0)
			{
				json = JsonUtils.GetJson(json, "data");
				MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForTotalValue(json).MultipleWithBox(string.Empty, "box3").Display();
				AngryBirdContext.Instance.data.OnExchange(json);
				if (onRewardSuccess != null)
				{
					onRewardSuccess.Invoke();
				}
				Hide();
			}
			else
			{
				NetUtils.BadNetwork();
			}
		});
	}
}
