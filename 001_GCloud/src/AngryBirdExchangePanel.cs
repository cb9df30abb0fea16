/*
 * Builds and runs the exchange screen as a lazily loaded single instance. It creates one row per
 * exchangeConfig recipe and shows only the icons for the props that recipe needs. UpdateProps then
 * reads the shared prop counts in AngryBirdContext to set icon sprites, counts, button states and
 * each row's claim animation. It runs on enable, when a prop arrives, after a reward and around
 * sends. Sending a prop lowers its count before the request and restores it on any failure code.
 */
using DG.Tweening;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using XLua;
using System;

[Hotfix]
public class AngryBirdExchangePanel : MonoBehaviour {

	static AngryBirdExchangePanel mInstance;

	static GameAssetRequest request;

	public Button[] propBtns;
	public Text[] propCounts;

	public Sprite[] propSprites;
	public Sprite[] lackPropSprites;

	public AngryBirdExchangeItem[] items;
	public AngryBirdRewardPanel rewardPanel;
	public Text durationText;

	public Popup popup;
	public RectTransform sendTip;
	public GameObject hideTipArea;

	public GameObject list;
	public GameObject itemPrefab;

	/// <summary>
	/// A 1-based prop id set by OnPropClick; OnSendFriends posts it as picId and indexes props with
	/// sendPropId - 1.
	/// </summary>
	private int sendPropId;

	// 兑换配置
	private int[][] exchangeConfig = new int[][] {
		new int[]{ 1,2,3},
		new int[]{ 1,2,3,4},
		new int[]{ 1,2,3,5},
		new int[]{ 1,2,3,4,5},
		new int[]{ 1,2,3,4,5,6 },
	};
	// 奖励配置信息
	private string[] rewardKeys = {
		"1_2_3","1_2_3_4","1_2_3_5","1_2_3_4_5","1_2_3_4_5_6"
	};
	/// <summary>
	/// Row i comes from exchangeConfig[i] and later uses rewardKeys[i], so both arrays must stay
	/// the same length and order.
	/// </summary>
	void Awake() {
		
		items = new AngryBirdExchangeItem[exchangeConfig.Length];
		for (int i = 0; i < exchangeConfig.Length; i++) {
			GameObject itemObj = Instantiate(itemPrefab) as GameObject;
			itemObj.transform.SetParent(list.transform, false);
			items[i] = itemObj.GetComponent<AngryBirdExchangeItem>();
			items[i].index = i;
			items[i].onClick = OnExchangeBtnClick;
			for (int j = 0; j < items[i].icons.Length; j++) {
				// Icon j stands for prop id j+1, so recipe {1,2,3,5} shows icons 0, 1, 2 and 4.
				// UpdateProps later uses activeSelf to tell which props a row needs.
				items[i].icons[j].gameObject.SetActive(Array.IndexOf(exchangeConfig[i], j+1)>=0);
			}

		}
		for (int i = 0; i < propBtns.Length; i++) {
			propBtns[i].onClick.AddListener(OnPropClick);
		}
		rewardPanel.onRewardSuccess+=UpdateProps;
	}

	void OnEnable() {
		
		durationText.text = string.Format(Language.GetText("AngryBird.exchange.duration"), AngryBirdContext.Instance.data.startTime, AngryBirdContext.Instance.data.finishTime);
		UpdateProps();
		sendTip.gameObject.SetActive(false);
		hideTipArea.SetActive(false);
		// Subscribed only while enabled; the matching removal in OnDisable stops updates while the
		// panel is hidden.
		AngryBirdContext.Instance.onReceiveProp += UpdateProps;
	}

	void OnDisable() {
		
		AngryBirdContext.Instance.onReceiveProp -= UpdateProps;
	}

	void OnDestroy() {
		request.Unload();
	}

	/// <summary>
	/// 显示兑换界面
	/// </summary>
	public static IEnumerator Show() {
		// The first call loads the prefab asynchronously, with Global.locked held true during the
		// load. Later calls reuse the cached instance.
		if (mInstance == null) {
			Global.locked = true;
			request = GameAssets.LoadAsync<GameObject>("AngryBird/AngryBirdExchangePanel");
			yield return request;
			GameObject go = Instantiate(request.asset as GameObject) as GameObject;
			mInstance = go.GetComponent<AngryBirdExchangePanel>();
			Global.locked = false;
		}
		mInstance.ShowInternal();
	}

	void ShowInternal() {
		
		// If the popup is already open, return so WindowChange is not raised a second time.
		if (popup.visible) {
			return;
		}
		BackInfo info = new BackInfo(name);
		// Hide is registered as this window's close callback.
		info.close = Hide;
		EventCenter.Invoke("WindowChange", info);
		CoroutineProxy.Start(popup.Show());

	}

	public void Hide() {
		
		var info = new BackInfo(mInstance.name);
		EventCenter.Invoke("CloseWindow", info);
		CoroutineProxy.Start(popup.Hide());
	}
	// 刷新数据
	void UpdateProps() {
		// A row can be claimed only if every prop it shows has a count above zero. For example,
		// props {1,0,1,...} makes every row needing prop 2 show its lack sprite and turns
		// CanReward off.
		for (int i = 0; i < items.Length; i++) {
			bool canReward = true;
			for (int j = 0; j < items[i].icons.Length; j++) {
				if (!items[i].icons[j].gameObject.activeSelf) {
					continue;
				}
				var value = AngryBirdContext.Instance.data.props[j] > 0;
				items[i].icons[j].sprite = value ? propSprites[j] : lackPropSprites[j];
				if (!value) {
					canReward = false;
				}
			}
			items[i].SetCanReward(canReward );
		}
		for (int i = 0; i < propCounts.Length; i++) {
			var value = AngryBirdContext.Instance.data.props[i];
			propCounts[i].text = value.ToString();
			// Props with a zero count are disabled, so OnPropClick never picks a prop the player
			// lacks.
			propBtns[i].enabled = value > 0;
		}
	}
	// 准备送出道具
	public void OnPropClick() {
		// All prop buttons share one listener with no argument, so the clicked button is found
		// from the selected object.
		var obj = EventSystem.current.currentSelectedGameObject;
		for (int i = 0;i < propBtns.Length;i++) {
			if (obj == propBtns[i].gameObject) {
				var rect = propBtns[i].transform as RectTransform;
				sendPropId = i + 1;
				sendTip.gameObject.SetActive(true);
				sendTip.anchoredPosition = new Vector2(rect.anchoredPosition.x, sendTip.anchoredPosition.y);
				// The tip pops in from 0.1 to full scale in 0.2 s, with its x aligned to the
				// clicked button.
				sendTip.localScale = Vector2.one * 0.1f;
				sendTip.DOScale(1, 0.2f);
				hideTipArea.SetActive(true);
				break;
			}
		}
	}

	// 准备兑换道具
	public void OnExchangeBtnClick(int index) {
		// Repeats UpdateProps' have-all test but reads the recipe directly; type-1 turns a prop id
		// into an array index.
		var value = true;
		foreach (var type in exchangeConfig[index]) {
			if (AngryBirdContext.Instance.data.props[type-1] <= 0) {
				value = false;
				break;
			}
		}
		rewardPanel.Show(rewardKeys[index], AngryBirdContext.Instance.data.rewardInfo[rewardKeys[index]],value);
	}

	public void OnSendClick() {
		
		OnHideTipClick();
		SendFriendsContext.Instance.ShowPanel(OnSendFriends);
	}

	void OnSendFriends(FriendsItemData data) {
		
		WWWForm form = new WWWForm();
		form.AddField("target", data.uid);
		form.AddField("picId", sendPropId);
		// The count drops before the request, so the UI updates at once.
		AngryBirdContext.Instance.data.props[sendPropId - 1]--;
		UpdateProps();
		HTTP.Submit("slingshot/send/", form, json => {
			var ret = JsonUtils.GetRequestRet(json);
			if (ret == 0) {
				TopTip.Show(Language.GetText("Common.sendSucess"), 2);
				EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "sendSlingShot"));
			} else if (ret == -20) {
				TopTip.Show(Language.GetText("AngryBird.exchange.sendLimit"), 2);
			} else if (ret == -21) {
				TopTip.Show(Language.GetText("AngryBird.exchange.sendFriendLimit"), 2);
			} else if (ret == -22) {
				TopTip.Show(Language.GetText("AngryBird.exchange.canotTransfer"), 2);
			} else if (ret == -23) {
				TopTip.Show(Language.GetText("AngryBird.exchange.friendNotOpen"), 2);
			} else {
				NetUtils.BadNetwork();
			}
			// Any nonzero result, including the codes that show their own tip, gives the prop
			// back.
			if (ret != 0) {
				AngryBirdContext.Instance.data.props[sendPropId - 1]++;
				// The Unity null check skips refreshing a destroyed panel; the shared count is
				// restored either way.
				if (this) {
					UpdateProps();
				}
			}
		});
	}

	public void OnHideTipClick() {
		sendTip.gameObject.SetActive(false);
		hideTipArea.SetActive(false);
	}

}
