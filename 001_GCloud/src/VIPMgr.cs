/*
 * Keeps the client-side state of a VIP earning card. The server supplies current output, cap,
 * hourly rate and a countdown, and between requests the values are projected from the local clock.
 * LoadData and Claim fetch from the server and both go through ParseData, which records the fetch
 * time and starts a once-per-second Timer coroutine. The instance is created lazily on the first
 * static call and dropped on Logout, and ShowPanel records where the player came from so JumpBack
 * can return there.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;
using Random = UnityEngine.Random;

public class VIPMgr {
    private static VIPMgr _instance;

    private int _cur;
    private int downTime;
    /// <summary>
    /// This is the time of the last ParseData or full-cap reset, and cur and countDownSec measure
    /// elapsed seconds from it.
    /// </summary>
    private DateTime backTime;
    private UIVIPEarning uiEarning;
    private Source _source = Source.none;

    /// <summary>
    /// Projects output forward from _cur at speed per hour, clamped to 0..max. With _cur 100, speed
    /// 360 and 50 seconds elapsed, it reads 100 + 0.1 × 50 = 105.
    /// </summary>
    public int cur { get { return Mathf.Clamp((int)(_cur + speed / 3600.0f * (DateTime.Now - backTime).TotalSeconds), 0, max); }}
    public int max { get; private set; }
    public int speed { get; private set; }
    /// <summary>
    /// Returns the seconds left of downTime since backTime, floored at zero.
    /// </summary>
    public int countDownSec { get { return Mathf.Max(0,downTime - (int)(DateTime.Now - backTime).TotalSeconds); } }
    public string countDown { get { return Utils.SecondToHMS(countDownSec); } }

    public enum Source {
        none,
        shop,
        quickEnergy,
        quickMoney,
        leaderBoard,
    }

    Coroutine cTimer = null;
    bool isLoading = false;

    static VIPMgr instance {
        get {
            if (_instance == null)
                new VIPMgr();
            return _instance;
        }
    }

    VIPMgr() {
        _instance = this;
        EventCenter.AddListener("Logout", OnLogout);
    }

    void OnLogout(object obj) {
        EventCenter.RemoveListener("Logout", OnLogout);
        if (cTimer != null) CoroutineProxy.Stop(cTimer);
        // Clearing the instance means the next static call builds a fresh one, with a new Logout
        // listener and no timer.
        _instance = null;

    }

    public static void LoadData() {
        // Only fetches while the card is active (vip), and skips overlapping requests until
        // the current one answers.
        if (instance.isLoading || Global.userData.Vip.Status != VIPStatus.vip) return;
        instance.isLoading = true;
        HTTP.Submit("userinfo/nobleCard", null, (json) => {
            instance.isLoading = false;
            if (JsonUtils.GetRequestRet(json) != 0) {
                if (UIVIPEarning.Visible) NetUtils.BadNetwork();
                return;
            }
            instance.ParseData(json, false);
        });
    }

    public void ParseData(JsonData json, bool isRealValue) {
        backTime = DateTime.Now;
        // Each field keeps its previous value when its key is missing from the reply.
        _cur       = JsonUtils.GetInt(json, "output", _cur);
        max        = JsonUtils.GetInt(json, "max", max);
        speed      = JsonUtils.GetInt(json, "perHour", speed);
        downTime   = JsonUtils.GetInt(json, "downTime", downTime);
        // isRealValue writes Money.realValue instead of Money.Value, and Claim and the
        // visible-panel branch of AutoClaim pass true.
        if (isRealValue) {
            Global.userData.Money.realValue = JsonUtils.GetLong(json, "money", (long)Global.userData.Money.Value);
        } else {
            Global.userData.Money.Value = JsonUtils.GetLong(json, "money", (long)Global.userData.Money.Value);
        }

        // The timer starts only once per instance, and later parses just refresh the values it
        // reads.
        if (cTimer == null) cTimer = CoroutineProxy.Start(Timer());
    }

    IEnumerator Timer() {
        var waitASecond = new WaitForSeconds(1);
        while (true) {
            //满了
            if (cur >= max && downTime == -1) {
                downTime = 3600;
                _cur = max;
                backTime = DateTime.Now;
                TopTip.Show(Language.GetText("UI.VIP.fullTopip"));
                EventCenter.Invoke("ActivitiesUpdate", Utils.Hash(new object[] { "id", "vip", "notice", true }));
            }
            yield return waitASecond;
            // Once the card is overdue, the timer claims the stored output and the coroutine ends.
            if (Global.userData.Vip.Status == VIPStatus.overdue) {
                Claim((succ) => {
                    if (succ && UIVIPEarning.Visible && uiEarning != null) {
                        uiEarning.OnClaimSucc();
                    }
                });
                yield break;
            }
        }
    }

    public void Claim(Action<bool> callBack) {
        HTTP.Submit("userinfo/obtainNoble", null, (json) => {
            // Any nonzero request result reports false without touching the stored values, and the
            // callback may be null.
            if (JsonUtils.GetRequestRet(json) != 0) {
                if(callBack != null) callBack(false);
                return;
            }
            ParseData(json, true);
            if(callBack != null) callBack(true);
        });
    }

    public static void SetUIEarning(UIVIPEarning earning) {
        instance.uiEarning = earning;
    }

    public static void ShowPanel(Source source, float delay = 0) {
        instance._source = source;
        // The earning panel opens only for an active card not reached from the shop; every other
        // case opens the privilege panel. JumpBack later returns to the source stored here.
        if (Global.userData.Vip.Status == VIPStatus.vip && source != Source.shop) {
            CoroutineProxy.Start(UIVIPEarning.Show(instance, instance.JumpBack, delay));
        } else {
            CoroutineProxy.Start(UIVIP.Show(instance.JumpBack, delay));   
        }
    }

    public static void ShowPrivilege() {
        CoroutineProxy.Start(UIVIP.Show());
    }

    public static void HideAllPanel() {
        instance._source = Source.none;
        UIVIP.Hide();
        UIVIPEarning.Hide();
    }

    public static void AutoClaim(JsonData json) {
        // Output is zeroed first, so if the reply lacks "output", the projection restarts from 0.
        instance._cur = 0;
        if (instance.uiEarning != null && UIVIPEarning.Visible) {
            instance.ParseData(json, true);
            instance.uiEarning.OnClaimSucc();
        }
        // This runs in every case, so when the panel is visible the reply is parsed twice, the
        // last time as a plain Money.Value update.
        instance.ParseData(json, false);
    }

    void JumpBack() {
        // Source.none, which HideAllPanel sets, matches no case and opens nothing.
        switch (_source) {
            case Source.shop:
                UIShop.Show(3);
                break;
            case Source.quickEnergy:
                UIQuickPayment.Show(ShopType.Energy, string.Empty, string.Empty);
                break;
            case Source.quickMoney:
                UIQuickPayment.Show(ShopType.Money, string.Empty, string.Empty);
                break;
            case Source.leaderBoard:
                CoroutineProxy.Start(LeaderboardPanel.Show());
                break;
        }
    }
}
