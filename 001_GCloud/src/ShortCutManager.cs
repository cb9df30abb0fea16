/*
 * Opens the quick-payment window for money or energy, sometimes first sending the player to a
 * friend reward or a recall task. Show stores the shop type and report names in static fields,
 * which the QuickPay overloads and InviteFriends read later when they run as callbacks, so a later
 * Show overwrites them for any callback still pending. CheckEnergy is a coroutine that opens the
 * energy shop only when energy is zero and no guide or upgrade prompt takes priority. If the
 * camera is not in play status, it waits for the "CameraStatus" event through OnCameraChanged,
 * which starts the coroutine again.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 快捷的调起商店，邀请好友等方法
/// </summary>
public class ShortCutManager
{
    /// <summary>
    /// This amount is passed to the money payment window; it is only read here.
    /// </summary>
    public static long QuickPayMoeny;
    private static ShopType s_shopType;
    private static string s_reportModule;
    private static string s_reportSubModule;

    public static void Show(ShopType type, string reportModule, string reportSubModule)
    {
        s_shopType = type;
        s_reportModule = reportModule;
        s_reportSubModule = reportSubModule;

        // On island ids up to 2, a claimable friend reward or recall task is offered first, and
        // the payment window opens afterwards through QuickPay as their callback.
        if (Global.islandData.islandId <= 2)
        {
            if (FriendsController.GetInstance().CanGetReward)
            {
                FriendsController.GetInstance().Route(QuickPay, type);
                return;
            }
            else if (ActivityModule.instance.IsRecallCanGetReward())       //有召回任务可领取，放在拍星星红利上弹窗视觉舒服些
            {
                CoroutineProxy.Start(MonoSingleton<UIManager>.Instance
                    .OpenWin(WinID.UITaskCenter, QuickPay, new TaskCenterOpenParam(UITaskCenter.TabType.Recall)));
                return;
            }
        }

        if (type == ShopType.Money)
        {
            // Here InviteFriends is the window's callback, but the later open through QuickPay
            // passes null, so the invite step is offered only once.
            UIQuickPayment.Show(ShopType.Money, reportModule, reportSubModule, InviteFriends, ShortCutManager.QuickPayMoeny);
        }
        else
        {
            UIQuickPayment.Show(ShopType.Energy, reportModule, reportSubModule, InviteFriends,0);
        }
    }

    /// <summary>
    /// The two overloads let QuickPay serve as either a no-argument callback or one that takes an
    /// object; the object is ignored.
    /// </summary>
    static void QuickPay()
    {
        QuickPay(s_reportModule, s_reportSubModule);
    }

    static void QuickPay(object obj)
    {
        QuickPay(s_reportModule, s_reportSubModule);
    }

    static void QuickPay(string reportModule,string reportSubModule)
    {
        if (s_shopType == ShopType.Money)
        {
            long remainMoeny = ShortCutManager.QuickPayMoeny;
            UIQuickPayment.Show(ShopType.Money, reportModule, reportSubModule, null, remainMoeny);
        }
        else
        {
            UIQuickPayment.Show(ShopType.Energy, reportModule, reportSubModule, null, 0);
        }
    }

    /// <summary> 拍完星星去邀请好友(渠道相关) </summary>
    public static void InviteFriends()
    {
        // Guests always go through Route, whatever their invite or recall state.
        if (Global.isGuest)//游客走登录流程
        {
            FriendsController.GetInstance().Route(null, s_shopType);
            return;
        }

        // If no branch below matches, the method does nothing.
        if (FriendsController.GetInstance().CanInviteFriends)
        {
            if (ActivityModule.instance.HaveActivity("invite") && Global.platform != Platform.Tencent)
            {
                CoroutineProxy.Start(MonoSingleton<UIManager>.Instance
                    .OpenWin(WinID.UITaskCenter, null, new TaskCenterOpenParam(UITaskCenter.TabType.Invite)));
                return;
            }
            else if (FriendsController.GetInstance().CanGetReward)
            {
                FriendsController.GetInstance().Route(null, s_shopType);
                return;
            }
            else if (ActivityModule.instance.IsRecallCanGetReward())       //有召回任务可领取，放在拍星星红利上弹窗视觉舒服些
            {
                CoroutineProxy.Start(MonoSingleton<UIManager>.Instance
                    .OpenWin(WinID.UITaskCenter, null, new TaskCenterOpenParam(UITaskCenter.TabType.Recall)));
                return;
            }
        }
        else 
        {
            if (ActivityModule.instance.HaveActivity("callBack") && !RecallMgr.Instance.IsRequested && RecallMgr.Instance.CanRecall)
            {
                CoroutineProxy.Start(MonoSingleton<UIManager>.Instance
                    .OpenWin(WinID.UITaskCenter, null, new TaskCenterOpenParam(UITaskCenter.TabType.Recall)));
                return;
            }
        }
    }

    public static IEnumerator CheckEnergy()
    {
        // Stops at once unless energy is exactly zero and the game is not busy.
        if (Global.userData.Energy.ValueInt != 0 || Global.busy)
        {
            yield break;
        }

        if (Global.camera.status != CameraStatus.Play)
        {
            // The listener is added each time this path runs; OnCameraChanged removes it once play
            // status arrives.
            EventCenter.AddListener("CameraStatus", OnCameraChanged);
            yield break;
        }

        if (GuideMgr.Instance.NeedGuideSendEnerty)
        {
            GuideMgr.Instance.ActiveGuide(GuideID.SendEnergy, null);
            yield break;
        }

        // GuideToIsland counts these calls. Going from 0 to 1 returns silently, going from 1 to 2
        // shows UIToIsland, and once it is 2 this branch is skipped and the shop can open.
        if (UIIslandUpgrade.CanBuildNum > 0 && UIToIsland.GuideToIsland <= 1)
        {
            UIToIsland.GuideToIsland++;
            if (UIToIsland.GuideToIsland == 2)
            {
                UIToIsland.Show();
            }
            yield break;
        }

        // Waits one frame at a time while the super wheel is active.
        while (Wheel.OnSuperWheel)
        {
            yield return null;
        }
        ShortCutManager.Show(ShopType.Energy, "play", string.Empty);
    }

    static void OnCameraChanged(object args)
    {
        // The event argument is unboxed to int and then cast to CameraStatus. Any status other
        // than Play keeps the listener in place.
        CameraStatus s = (CameraStatus)(int)args;
        if (s == CameraStatus.Play)
        {
            EventCenter.RemoveListener("CameraStatus", OnCameraChanged);
            CoroutineProxy.Start(CheckEnergy());
        }
    }
}
