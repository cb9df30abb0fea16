/*
 * Keeps the server-sent no-earning countdown in static fields and shows a side entrance icon while
 * it runs. Init reads the "f_income" object and stores the remaining seconds, the message and the
 * local receive time. It then loads the entrance prefab once. countDownSec subtracts the seconds
 * elapsed since backTime from remainTime. Update destroys the entrance once the countdown runs
 * out. Clicking the entrance opens the UINoEarning panel.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 开启非金币获益侧边栏
/// </summary>
public class UINoEarningEntrance : MonoBehaviour
{
    private static GameAssetRequest _request;
    private static UINoEarningEntrance _noEarning;

    private static int remainTime;
    private static DateTime backTime;

    private static bool hasCount;

    private static int countDownSec
    {
        // For example, remainTime 600 with 90 seconds elapsed gives 510. The value goes negative
        // once the time has passed.
        get { return remainTime - (int)(DateTime.Now - backTime).TotalSeconds; }
    }

    public static bool isNoEarning
    {
        get { return hasCount && countDownSec > 0; }
    }

    public static string countDown
    {
        get { return Utils.SecondToHMS(countDownSec); }
    }

    private static string _msg;
    public static string msg
    {
        get { return _msg; }
        private set { _msg = value; }
    }

    //json 没有数据下发表示玩家领取时在线
    public static void Init(LitJson.JsonData json )
    {
        json = JsonUtils.GetJson(json, "f_income");

        // A missing or empty object clears the state, so isNoEarning stays false.
        if (json == null || json.Keys.Count <= 0)
        {
            hasCount = false;
            return;
        }

        hasCount = true;
        remainTime = JsonUtils.GetInt(json, "time", 0);
        msg = JsonUtils.GetString(json, "msg", string.Empty);

        // Elapsed time is measured from this moment, using the device clock.
        backTime = DateTime.Now;
        CoroutineProxy.Start(Instantiate());
    }

    private static IEnumerator Instantiate()
    {
        if (_noEarning == null)
        {
            _request = GameAssets.LoadAsync<GameObject>("Common/UI/UI_NoEarningEntrance");
            yield return _request;

            _noEarning = UnityEngine.Object.Instantiate(_request.asset as GameObject).GetComponent<UINoEarningEntrance>();
        }
    }

    #region 提示信息
    public static void ShowTip()
    {
        if (string.IsNullOrEmpty(msg))
            return;

        TopTip.Show(msg, 2f, null);
    }

    private void Awake()
    {
        // Resets the reference time to when the entrance object is created, which comes after the
        // asynchronous load started by Init.
        backTime = DateTime.Now;
    }

    private void OnEnable()
    {
        // The first sibling is drawn first, so the entrance sits behind its sibling UI elements.
        transform.SetAsFirstSibling();
    }

    private void Update()
    {
        if (hasCount && !isNoEarning)
        {
            // hasCount is cleared so the entrance is destroyed only once per countdown.
            hasCount = false;
            Destroy(gameObject);
        }
    }

    public void OnClick()
    {
        StartCoroutine(UINoEarning.Show());
    }
    #endregion
}
