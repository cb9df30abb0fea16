/*
 * Drives a daily sign-in panel from the shared DailySignModel singleton. On enable it clears every
 * TaskSignItem and hides the claim button, then fills the items right away if the model already
 * holds data, or runs LoadData first. LoadData starts a request only when none is in flight and no
 * data has arrived, then polls until the request finishes. Claiming calls GetReward, redraws the
 * panel, plays the reward display, may show a banner and raises an "ActivitiesUpdate" event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class TaskCenterContentSign : MonoBehaviour
{
	[SerializeField]
	private GameObject _loadingParentGO;

	[SerializeField]
	private GameObject _btnClaim;

	[SerializeField]
	private TaskSignItem[] items;

	/// <summary>
	/// The loading indicator stays visible while DailySignModel.Instance.Requesting is true. If no
	/// data arrived once polling ends, a network error is shown and the content is left empty.
	/// </summary>
	private IEnumerator LoadData()
	{
		_loadingParentGO.SetActive(true);
		if (!DailySignModel.Instance.Requesting && !DailySignModel.Instance.IsDataBack)
		{
			DailySignModel.Instance.ReqeustData();
		}
		while (DailySignModel.Instance.Requesting)
		{
			yield return null;
		}
		_loadingParentGO.SetActive(false);
		if (!DailySignModel.Instance.IsDataBack)
		{
			NetUtils.BadNetwork();
			yield break;
		}
		// Cancels other coroutines on this component before the items are filled.
		StopAllCoroutines();
		SetContent();
	}

	private void OnEnable()
	{
		HideDetail();
		// The claim button stays hidden until SetContent runs, so it cannot be pressed before data
		// exists.
		_btnClaim.SetActive(false);
		if (DailySignModel.Instance.IsDataBack)
		{
			StopAllCoroutines();
			SetContent();
		}
		else
		{
			StartCoroutine(LoadData());
		}
	}

	private void HideDetail()
	{
		if (items == null)
		{
			return;
		}
		for (int i = 0; i < items.Length; i++)
		{
			items[i].Clear();
		}
	}

	private void SetContent()
	{
		_loadingParentGO.SetActive(false);
		if (items == null)
		{
			return;
		}
		_btnClaim.SetActive(true);
		// The button is locked once today's reward has been taken.
		Utils.SetButtonLocked(_btnClaim.GetComponent<Button>(), DailySignModel.Instance.Rewarded);
		for (int i = 0; i < items.Length; i++)
		{
			items[i].Init(i);
		}
	}

	public void OnCollectClick()
	{
		// Global.loadingActive is raised for the length of the request and cleared first in the
		// callback, whether the request succeeds or fails.
		Global.loadingActive = true;
		DailySignModel.Instance.GetReward(delegate(JsonData json)
		{
			Global.loadingActive = false;
			// Any nonzero result code is treated as a failed request.
			if (JsonUtils.GetRequestRet(json) != 0)
			{
				NetUtils.BadNetwork();
			}
			else
			{
				SetContent();
				CoroutineProxy.Start(PlayReward(json));
				CheckBanner();
				EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "CumuReward", "notice", false));
			}
		});
	}

	private IEnumerator PlayReward(JsonData json)
	{
		yield return MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForTotalValue(json).SetMaskAlpha(0.8f).Display()
			.WaitForComplete();
		// After the reward display completes, a "pet" entry in the response grants the pet whose
		// "id" it holds.
		if (json.Keys.Contains("pet"))
		{
			json = JsonUtils.GetJson(json, "pet");
			Pet.GainPet(JsonUtils.GetInt(json, "id"));
		}
	}

	private void CheckBanner()
	{
		// A banner is shown only for DayIndex 4, 5 or 6, and only when lastData carries a positive
		// PetId.
		if (DailySignModel.Instance.IsDataBack && DailySignModel.Instance.lastData.PetId > 0 && DailySignModel.Instance.DayIndex >= 4 && DailySignModel.Instance.DayIndex <= 6)
		{
			UIBanner.Show(UIBanner.Type.dailyBouns, DailySignModel.Instance.DayIndex);
		}
	}
}
