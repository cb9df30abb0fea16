/*
 * Shows a reward popup built from a JSON payload and claims that reward from the server. Show
 * loads and instantiates the prefab once. ShowInternal then waits for Global.busy to clear, fills
 * the text and image from the JSON, opens the popup and waits for it to close. The claim button
 * runs Reward, which sets completed for the waiting coroutine.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class UIPushReward : MonoBehaviour
{
	private static UIPushReward mInstance;

	private static GameAssetRequest request;

	private Popup popup;

	private Text txt;

	private bool completed;

	[SerializeField]
	private Image image;

	[SerializeField]
	private Animator animator;

	private void Awake()
	{
		// Awake sets the static instance itself, so later Show calls reuse this object.
		mInstance = this;
		popup = base.gameObject.GetComponent<Popup>();
		txt = base.transform.FindChild("Container/Background/Text").GetComponent<Text>();
	}

	public static IEnumerator Show(JsonData json)
	{
		if (mInstance == null)
		{
			request = GameAssets.LoadAsync<GameObject>("Common/UI/UI_PushReward");
			yield return request;
			GameObject go = request.asset as GameObject;
			GameObject gameobj = UnityEngine.Object.Instantiate(go);
			mInstance = gameobj.GetComponent<UIPushReward>();
		}
		yield return mInstance.ShowInternal(json);
	}

	private void OnDestroy()
	{
		request.Unload();
	}

	private IEnumerator ShowInternal(JsonData json)
	{
		completed = false;
		while (Global.busy)
		{
			yield return 0;
		}
		yield return Parse(json);
		yield return mInstance.popup.Show();
		// If the popup is destroyed while open, the completed wait is skipped. Otherwise the
		// coroutine keeps waiting until Reward sets completed.
		while (popup != null && popup.gameObject.activeSelf)
		{
			yield return 0;
		}
		if (!(popup == null))
		{
			while (!completed)
			{
				yield return 0;
			}
		}
	}

	public void GetRewardBtn()
	{
		CoroutineProxy.Start(Reward());
	}

	private IEnumerator Reward()
	{
		HTTPOperation method = HTTP.Submit("reward/action/");
		yield return method;
		JsonData json = method.GetJsonData();
		// A nonzero ret calls BadNetwork and exits before the popup hides or completed is set.
		if (JsonUtils.GetInt(json, "ret", 0) != 0)
		{
			NetUtils.BadNetwork();
			yield break;
		}
		PlayHideAinmation();
		if (popup.visible)
		{
			CoroutineProxy.Start(popup.Hide());
		}
		// completed is set only after the user properties finish updating from the reply.
		yield return UserProperty.Update(json).WaitForCompletion();
		completed = true;
	}

	private void PlayHideAinmation()
	{
		animator.SetTrigger("xiaoshi");
	}

	private IEnumerator Parse(JsonData json)
	{
		SetText(PropertyUtils.GetText(json));
		yield return SetImage(GetPropertyName(json));
	}

	private void SetText(string str)
	{
		if (!string.IsNullOrEmpty(str))
		{
			txt.text = string.Format(Language.GetText("PushReward.reward"), str);
		}
	}

	private IEnumerator SetImage(string propName)
	{
		// An empty property name logs an error and leaves the current sprite in place.
		if (string.IsNullOrEmpty(propName))
		{
			Debug.LogError("[UIPushReward] 属性为空!");
		}
		else
		{
			yield return RewardImgLoader.Load(propName);
			if (RewardImgLoader.SpriteLoaded != null)
			{
				image.sprite = RewardImgLoader.SpriteLoaded;
			}
		}
	}

	private string GetPropertyName(JsonData json)
	{
		// Returns the first key of the JSON object as the property name for the image, or an empty
		// string when it has no keys.
		foreach (string key in json.Keys)
		{
			return key;
		}
		return string.Empty;
	}
}
