/*
 * Counts wheel spins down from the server's tili value and reports to the server at zero. Once
 * that report succeeds, a later spin starts the wanted guide, provided the game isn't paused and
 * no super wheel is involved.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class WantedGuideDate
{
    private bool _isSuperWheelLast;
    private bool _guideMark;

    public int spinCount;

	public WantedGuideDate(JsonData json)
	{
        spinCount = -1;
		ParseData(json);

        EventCenter.AddListener("SpinTheWheel", OnSpinTheWheel);
	}

    ~WantedGuideDate()
    {
        EventCenter.RemoveListener("SpinTheWheel", OnSpinTheWheel);
    }


	public void ParseData(JsonData json)
	{
		JsonData dataJson = JsonUtils.GetJson(json, "wantGuide");

		if (dataJson == null)
			return;

        spinCount = JsonUtils.GetInt(dataJson, "tili", -1);
	}

    private void OnSpinTheWheel(object parms)
    {
        // -1 means no countdown. Starting from 2, two spins give 1 and then 0. At 0 the report
        // starts, and spinCount stays 0 until the report succeeds.
        if (spinCount > 0)
        {
            spinCount = Mathf.Max(--spinCount, 0);
        }

        if (spinCount == 0)
        {
            CoroutineProxy.Start(RequestGuide());
        }

        // The first spin after leaving the super wheel also returns here: _isSuperWheelLast is
        // still true from the last super-wheel spin, this spin stores false, and the next spin
        // gets past this check.
        if (TaskManager.Instance.IsPause() || Wheel.OnSuperWheel || _isSuperWheelLast || SuperWheelGuide.IsGuiding)
        {
            _isSuperWheelLast = Wheel.OnSuperWheel;
            return;
        }

        if (_guideMark && AttackController.HasWantedGuideInfo)
        {
            _guideMark = false;
            CoroutineProxy.Start(WantedGuide.Init());
        }
    }

    private IEnumerator<object> RequestGuide()
    {
        var http = HTTP.Submit("tongji/guide");
        yield return http;

        var result = http.GetJsonData();
        if (JsonUtils.GetRequestRet(result) == 0)
        {
            _guideMark = true;
            spinCount = -1;
            Debug.Log("Request WantedGuide Success");
        }
    }
}
