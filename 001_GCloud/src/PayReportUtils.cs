/*
 * Defines the string codes that record where a purchase was started, plus a helper that writes
 * them into a request form. PayGoogle, PayIOS and PayTencent call AddReportField when they build
 * order or delivery forms, which sends one code as "module" and the other as "subModule".
 */
using System;
using UnityEngine;
using XLua;

/// <summary>
/// Holds only constants. None is the empty string, so a form built with it still has a "module"
/// field, but that field is empty.
/// </summary>
public class PayReportModule {
    public const string None = "";
    public const string Action = "action";
    public const string Map = "bigMap";
    public const string Build = "build";
    public const string MapGold = "mineShell";
    public const string Pet = "pet";
    public const string Shop = "pay";
    public const string Dungeon = "dungeon";
    public const string Family = "family";
    public const string Wheel = "play";
    public const string FunProp = "card";
    public const string Friend = "friend";
    public const string MsgCenter = "msgCenter";
    public const string Guide = "guide";
    public const string CollapseProtect = "collapseProtect";
    public const string Chat = "chat";

    [CSharpCallLua]
    [Hotfix]
    static System.Action<PayReportModule> _c__Hitfix0_ctor;
    /// <summary>
    /// The constructor does nothing except forward to its delegate field when that field is set.
    /// </summary>
    public PayReportModule() {
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this);
        }
    }
}

/// <summary>
/// Codes for the finer source of a purchase, sent as "subModule". None is again the empty string.
/// </summary>
public class PayReportSubModule {
    public const string None = "";
    public const string DailyTask = "dailyTask";
    public const string BeyondFriend = "beyondFriend";
    public const string ActInvite = "actInvite";
    public const string SevenDaysStar = "mark";
    public const string Puzzle = "pic";
    public const string Slingshot = "slingshot";
    public const string OnlineLottery = "olTime";
    public const string FirstPay = "firstPay";
    public const string Callback = "callBack";
    public const string Box = "box";
    public const string DailyBouns = "login";

    [CSharpCallLua]
    [Hotfix]
    static System.Action<PayReportSubModule> _c__Hitfix0_ctor;
    public PayReportSubModule() {
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this);
        }
    }
}

public static class PayReportUtils {
    [CSharpCallLua]
    [Hotfix]
    static Func <string, string, WWWForm, WWWForm> __Hitfix0_AddReportField;
    /// <summary>
    /// A null form makes a new one. Otherwise the two fields are added to the given form and that
    /// same instance is returned, which is how PayIOS and PayTencent append them to their order
    /// forms.
    /// </summary>
    public static WWWForm AddReportField(string moduld, string subModule, WWWForm form = null) {
        if (__Hitfix0_AddReportField != null)
        {
            return __Hitfix0_AddReportField(moduld, subModule, form);
        }
        if (form == null)
        {
            form = new WWWForm();
        }
        form.AddField("module", moduld);
        form.AddField("subModule", subModule);
        return form;
    }
}
