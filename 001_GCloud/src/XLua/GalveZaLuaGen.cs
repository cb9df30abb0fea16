#if USE_UNI_LUA
using LuaAPI = UniLua.Lua;
using RealStatePtr = UniLua.ILuaState;
using LuaCSFunction = UniLua.CSharpFunctionDelegate;
#else
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;
#endif

using System;
using System.Collections.Generic;

using XLua;
using System.Collections;






namespace XLua
{
    using UnityEngine;
    using Object = UnityEngine.Object;
    
        [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate782(object p0, object p1, object[] p2);
        [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate783(object p0, object p1, object[] p2);
        [HotfixDelegateAttribute]
    public delegate int __Gen_Hotfix_Delegate784(object p0, UnionApproveType p1);
        [HotfixDelegateAttribute]
    public delegate UnionApproveType __Gen_Hotfix_Delegate785(object p0, int p1);
        [HotfixDelegateAttribute]
    public delegate string __Gen_Hotfix_Delegate786(object p0, UnionMemberType p1);
        [HotfixDelegateAttribute]
    public delegate UnityEngine.Color __Gen_Hotfix_Delegate787(object p0, UnionMemberType p1);
        [HotfixDelegateAttribute]
    public delegate System.DateTime __Gen_Hotfix_Delegate788(object p0, object p1);
        [HotfixDelegateAttribute]
    public delegate string __Gen_Hotfix_Delegate789(object p0, UnionApproveType p1);
        [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate79(bool p0);
        [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate790(object p0, UnityEngine.Vector3 p1, int p2);
        [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate791(object p0, object p1, bool p2, UnionMemberType p3);
        [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate792(object p0, UnionApproveType p1, int p2);
        [HotfixDelegateAttribute]
    public delegate int __Gen_Hotfix_Delegate793(object p0, bool p1, int p2);
        [HotfixDelegateAttribute]
    public delegate string __Gen_Hotfix_Delegate794(object p0, long p1, bool p2);
        [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate795(object p0, object p1, int p2, int p3, bool p4, int p5);
        [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate796(object p0, object p1, UnionMemberType p2);
        [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate797(object p0, object p1, bool p2, int p3, object p4, bool p5);
        [HotfixDelegateAttribute]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate798(object p0, object p1, int p2);
        [HotfixDelegateAttribute]
    public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate799(object p0, object p1, int p2);
        [HotfixDelegateAttribute]
    public delegate string __Gen_Hotfix_Delegate8(object p0, object p1);
        [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate80(object p0, int p1, object p2, long p3, int p4);
        [HotfixDelegateAttribute]
    public delegate BestHTTP.WebSocket.WebSocket __Gen_Hotfix_Delegate800(object p0);
        [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate801(object p0, object p1, ushort p2, object p3);
        [HotfixDelegateAttribute]
    public delegate SuperWheelItemData[] __Gen_Hotfix_Delegate802(object p0);
        [HotfixDelegateAttribute]
    public delegate SuperWheelItemData __Gen_Hotfix_Delegate803(object p0, int p1);
        [HotfixDelegateAttribute]
    public delegate System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, SuperWheelItemData>> __Gen_Hotfix_Delegate804(object p0, object p1);
        [HotfixDelegateAttribute]
    public delegate Wheel __Gen_Hotfix_Delegate805();
        [HotfixDelegateAttribute]
    public delegate WheelData __Gen_Hotfix_Delegate806(object p0);
        [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate807(object p0, object p1, ref bool p2);
        [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate808(object p0, bool p1, int p2, long p3);
        [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate809(object p0, long p1, object p2);
        [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate81(object p0, bool p1, object p2, object p3, object p4);
        [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate810(object p0, int p1, int p2, bool p3);
        [HotfixDelegateAttribute]
    public delegate WheelItem __Gen_Hotfix_Delegate811(object p0);
        [HotfixDelegateAttribute]
    public delegate WheelLocalizationText __Gen_Hotfix_Delegate812(object p0, int p1);
        [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate813(object p0, int p1, long p2);
        [HotfixDelegateAttribute]
    public delegate UnityEngine.UI.Text __Gen_Hotfix_Delegate814(object p0);
        [HotfixDelegateAttribute]
    public delegate UnityEngine.UI.Shadow __Gen_Hotfix_Delegate815(object p0);
        [HotfixDelegateAttribute]
    public delegate UnityEngine.UI.Outline __Gen_Hotfix_Delegate816(object p0);
        [HotfixDelegateAttribute]
    public delegate float __Gen_Hotfix_Delegate817(float p0, float p1);
        [HotfixDelegateAttribute]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate818(object p0, long p1);
        [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate819(object p0, object p1, UnityEngine.Vector2 p2, UnityEngine.Vector2 p3, float p4, float p5);
        [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate82(object p0, float p1);
        [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate820(object p0, UnityEngine.Vector2 p1);
        [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate83(object p0, bool p1, object p2);
        [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate84(object p0, UITaskCenter.TabType p1);
        [HotfixDelegateAttribute]
    public delegate UnityEngine.Transform __Gen_Hotfix_Delegate85(object p0);
        [HotfixDelegateAttribute]
    public delegate System.Action __Gen_Hotfix_Delegate86(object p0);
        [HotfixDelegateAttribute]
    public delegate System.Action<bool> __Gen_Hotfix_Delegate87(object p0);
        [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate88(object p0, float p1);
        [HotfixDelegateAttribute]
    public delegate UnityEngine.Transform __Gen_Hotfix_Delegate89(object p0, ActivityType p1);
        [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate9(object p0, object p1, object p2, float p3);
        [HotfixDelegateAttribute]
    public delegate UnityEngine.RectTransform __Gen_Hotfix_Delegate90(object p0, object p1);
        [HotfixDelegateAttribute]
    public delegate ActiveSpread __Gen_Hotfix_Delegate91(object p0);
        [HotfixDelegateAttribute]
    public delegate ActivityModule __Gen_Hotfix_Delegate92();
        [HotfixDelegateAttribute]
    public delegate ActivityData __Gen_Hotfix_Delegate93(object p0, object p1);
        [HotfixDelegateAttribute]
    public delegate System.Collections.Generic.List<ActivityData> __Gen_Hotfix_Delegate94(object p0);
        [HotfixDelegateAttribute]
    public delegate System.Collections.Generic.List<ActivityData> __Gen_Hotfix_Delegate95(object p0, object p1);
        [HotfixDelegateAttribute]
    public delegate AngryBirdContext __Gen_Hotfix_Delegate96();
        [HotfixDelegateAttribute]
    public delegate AngryBirdData __Gen_Hotfix_Delegate97(object p0);
        [HotfixDelegateAttribute]
    public delegate UnityEngine.Events.UnityAction __Gen_Hotfix_Delegate98(object p0);
        [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate99(object p0, int p1);

}
namespace XLua.LuaDLL
{
    public delegate int lua_CSFunction(System.IntPtr L);
}
namespace XLua.TemplateEngine
{
    public enum TokenType
    {
        Code,
        Eval,
        Text,
    }
}
