/*
 * Declares a set of delegate types, each tagged with HotfixDelegateAttribute, that xLua uses as
 * call shapes when a Lua function is bound in place of a C# method whose signature matches. The
 * types hold no state and call nothing; they only fix how arguments and results cross between the
 * C# caller and whatever handler is bound. Many by-value parameters are written as plain object,
 * while int, float, bool, long, Unity structs such as Vector3, ref and out parameters, arrays and
 * the declared return types keep their specific types. One delegate can therefore serve any method
 * whose object-erased signature lines up, and a handler that receives an object must itself know
 * or check the runtime type it is given.
 */
namespace XLua
{
    using System;
	using System.Collections.Generic;
	
    /// <summary>
    /// This is the narrowest shape here: one object in, a bool out. Because p0 is typed object, any
    /// reference converts to it implicitly, for example a GameObject. The handler gets no
    /// compile-time type, so it must cast before using any member, and a cast to the wrong class
    /// throws InvalidCastException at that point rather than when the delegate is invoked.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate bool __Gen_Hotfix_Delegate1(object p0);
    /// <summary>
    /// It takes two object parameters and returns nothing, so a handler can only act through side
    /// effects on the objects it receives or on state it reaches itself. Arguments bind by position
    /// alone. A call site that swaps p0 and p1 still compiles and silently hands each value to the
    /// other role, because both are typed object.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate12(object p0, object p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate120(object p0, object p1, object p2, bool p3);
    /// <summary>
    /// The result is declared as UnityEngine.Transform rather than object, so the caller uses it
    /// without a cast. Through return covariance, a C# method whose return type derives from
    /// Transform, such as RectTransform, can also be bound here. A method returning an unrelated
    /// component type cannot be bound.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Transform __Gen_Hotfix_Delegate125(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate132(object p0, object p1, bool p2);
    /// <summary>
    /// The result is an IEnumerator, so invoking the delegate only produces the enumerator. If the
    /// handler is a C# iterator, none of its body runs until the caller calls MoveNext, and it then
    /// advances one yield at a time. The four arguments are captured when the enumerator is
    /// created, not when each step runs.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate138(object p0, object p1, object p2, bool p3);
    [HotfixDelegateAttribute]
    public delegate bool __Gen_Hotfix_Delegate15(object p0);
    /// <summary>
    /// Vector3 is a struct of three floats, so p1 and p2 are copied on the call, 12 bytes each.
    /// Changes the handler makes to its copies never reach the caller's vectors. Only changes made
    /// through the object in p0 can be seen outside.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate156(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate157(object p0, UnityEngine.Vector3 p1, float p2);
    [HotfixDelegateAttribute]
    public delegate GameAssetRequest __Gen_Hotfix_Delegate158(object p0);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate159(object p0, object p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate16(object p0, object p1, object p2);
    /// <summary>
    /// It takes no arguments and returns an AttackController. The handler therefore gets no object
    /// passed in and must produce its result from state it can reach on its own. The same holds for
    /// the other parameterless shapes in this file, such as those returning AudioPlayer,
    /// GameManager or a plain GameObject.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate AttackController __Gen_Hotfix_Delegate160();
    [HotfixDelegateAttribute]
    public delegate AttackStatus __Gen_Hotfix_Delegate161(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate162(object p0, AttackStatus p1);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate163(object p0, object p1, int p2);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.WWWForm __Gen_Hotfix_Delegate164(object p0, object p1, int p2);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate165(object p0, object p1, bool p2);
    [HotfixDelegateAttribute]
    public delegate EmojiStatus __Gen_Hotfix_Delegate166(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate167(object p0, object p1, object p2, int p3);
    [HotfixDelegateAttribute]
    public delegate int __Gen_Hotfix_Delegate168(object p0, bool p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate169(int p0, int p1);
    [HotfixDelegateAttribute]
    public delegate bool __Gen_Hotfix_Delegate17(object p0, object p1);
    /// <summary>
    /// The six parameters bind strictly by position in the order int, float, float, int, int,
    /// float. For example, a call d(1, 0.5f, 2f, 3, 4, 1f) gives p1 = 0.5 and p2 = 2 and p3 = 3, p4
    /// = 4. Exchanging the two adjacent ints or the two adjacent floats at a call site still
    /// compiles, so their meaning is held only by agreement between the caller and the handler.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate int __Gen_Hotfix_Delegate170(int p0, float p1, float p2, int p3, int p4, float p5);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate171(int p0, float p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate172(int p0, float p1, float p2);
    /// <summary>
    /// With ref, p0 aliases the caller's own variable. If the caller passes a variable holding 5
    /// and the handler sets p0 to 8, the caller reads 8 after the call, alongside the bool result.
    /// The caller must pass an assigned variable; a literal or constant cannot be passed by ref.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate bool __Gen_Hotfix_Delegate173(ref int p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate174(int p0, float p1, float p2, bool p3);
    [HotfixDelegateAttribute]
    public delegate float __Gen_Hotfix_Delegate175(int p0);
    [HotfixDelegateAttribute]
    public delegate AudioPlayer __Gen_Hotfix_Delegate176();
    [HotfixDelegateAttribute]
    public delegate int __Gen_Hotfix_Delegate177(object p0, object p1, object p2, float p3);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.AudioSource __Gen_Hotfix_Delegate178(object p0);
    [HotfixDelegateAttribute]
    public delegate BetItemData[] __Gen_Hotfix_Delegate179(int p0);
    [HotfixDelegateAttribute]
    public delegate int __Gen_Hotfix_Delegate18(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate180(object p0, int p1, object p2, long p3, int p4);
    [HotfixDelegateAttribute]
    public delegate UIBet __Gen_Hotfix_Delegate181();
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate182(TencentShareType p0, object p1, object p2);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate183(object p0, object p1, TencentShareType p2);
    [HotfixDelegateAttribute]
    public delegate DungeonDamageInfo __Gen_Hotfix_Delegate184(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate185(TencentShareType p0, object p1);
    [HotfixDelegateAttribute]
    public delegate WebSocketClient __Gen_Hotfix_Delegate186();
    /// <summary>
    /// p1 and p2 are by ref, so the handler can replace the caller's string and WWWForm outright,
    /// not just read them. Strings are immutable, so assigning p1 is the only way to hand back
    /// different text. Assigning p2 makes the caller's variable point at another form object, and
    /// the form it held before is no longer reachable through that variable.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate187(object p0, ref string p1, ref UnityEngine.WWWForm p2);
    [HotfixDelegateAttribute]
    public delegate GameManager __Gen_Hotfix_Delegate188();
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate189(object p0, LoginMgr.LoginStatus p1);
    /// <summary>
    /// The declared result is float. Return covariance applies only to reference types, so a C#
    /// method returning double or int cannot be bound to this delegate even though those values
    /// convert numerically. Such a method would need a wrapper that converts its result explicitly.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate float __Gen_Hotfix_Delegate19(object p0);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate190(object p0, LoginMgr.LoginStatus p1);
    [HotfixDelegateAttribute]
    public delegate VersionInfoOfUpdate __Gen_Hotfix_Delegate191(object p0);
    [HotfixDelegateAttribute]
    public delegate GameUpdateController __Gen_Hotfix_Delegate192();
    [HotfixDelegateAttribute]
    public delegate VersionInfoOfUpdate __Gen_Hotfix_Delegate193(object p0, object p1);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate194(object p0, int p1, int p2);
    [HotfixDelegateAttribute]
    public delegate CashKingPanel __Gen_Hotfix_Delegate195(object p0);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate196(object p0, int p1, object p2);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate197(object p0, object p1, int p2, bool p3);
    [HotfixDelegateAttribute]
    public delegate StealStatus __Gen_Hotfix_Delegate198(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate199(object p0, StealStatus p1);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate2(object p0, object p1);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate20(object p0);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate200(object p0, object p1, object p2, object p3);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.RectTransform __Gen_Hotfix_Delegate201();
    [HotfixDelegateAttribute]
    public delegate DeviceQuality.Level __Gen_Hotfix_Delegate202();
    [HotfixDelegateAttribute]
    public delegate DynamicSpineConfig __Gen_Hotfix_Delegate203(object p0);
    [HotfixDelegateAttribute]
    public delegate DynamicSpineConfig __Gen_Hotfix_Delegate204(object p0, object p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate205(object p0, object p1, int p2, object p3);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate206(object p0, object p1, object p2, object p3, bool p4);
    [HotfixDelegateAttribute]
    public delegate DynamicSpine __Gen_Hotfix_Delegate207(object p0);
    [HotfixDelegateAttribute]
    public delegate EnterSeabedEffect __Gen_Hotfix_Delegate208();
    [HotfixDelegateAttribute]
    public delegate FriendSrcIconSprite.FriendSrc __Gen_Hotfix_Delegate209(object p0);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Object __Gen_Hotfix_Delegate21(object p0, object p1);
    [HotfixDelegateAttribute]
    public delegate CameraStatus __Gen_Hotfix_Delegate210(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate211(object p0, CameraStatus p1);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate212(object p0, CameraStatus p1, float p2);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate213(object p0, CameraStatus[] p1);
    /// <summary>
    /// This shape mixes a by-value CameraStatus in p1 with a by-ref CameraStatus in p3. The handler
    /// can assign p3 and the ref string p2 and the caller sees both assignments after the call,
    /// while reassigning p1 changes only the handler's local copy of that parameter.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate214(object p0, CameraStatus p1, ref string p2, ref CameraStatus p3);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate215(object p0, CameraStatus p1, CameraStatus p2);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate216(object p0, float p1, ToMapType p2);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate217(object p0, ToMapType p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate218(object p0, UnityEngine.Vector3 p1);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate219(object p0, UnityEngine.Vector3 p1);
    [HotfixDelegateAttribute]
    public delegate int __Gen_Hotfix_Delegate22(object p0, object p1, object p2);
    [HotfixDelegateAttribute]
    public delegate string __Gen_Hotfix_Delegate220(object p0, CameraStatus p1);
    [HotfixDelegateAttribute]
    public delegate bool __Gen_Hotfix_Delegate221(object p0, CameraStatus p1);
    [HotfixDelegateAttribute]
    public delegate GameCrashHelper __Gen_Hotfix_Delegate222();
    /// <summary>
    /// p2 is an out parameter, so a C# method bound here must assign it on every return path before
    /// returning. The caller cannot rely on the value its variable held before the call. The
    /// assigned camera may be null if the handler sets it so.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate223(object p0, object p1, out UnityEngine.Camera p2);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Vector4 __Gen_Hotfix_Delegate225(object p0, object p1, UnityEngine.Vector3 p2, UnityEngine.Vector3 p3, float p4);
    /// <summary>
    /// Matrix4x4 is a struct of 16 floats, 64 bytes. Passing it by ref avoids that copy and lets
    /// the handler change the caller's matrix in place. Vector4 in p1 is passed by value, a 16-byte
    /// copy that the handler can read but cannot write back to the caller.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate226(ref UnityEngine.Matrix4x4 p0, UnityEngine.Vector4 p1);
    [HotfixDelegateAttribute]
    public delegate GameCamera __Gen_Hotfix_Delegate227();
    [HotfixDelegateAttribute]
    public delegate Lean.LeanTouch __Gen_Hotfix_Delegate228();
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Camera __Gen_Hotfix_Delegate229();
    [HotfixDelegateAttribute]
    public delegate int __Gen_Hotfix_Delegate23(object p0, object p1, int p2);
    [HotfixDelegateAttribute]
    public delegate GameCanvas __Gen_Hotfix_Delegate230();
    [HotfixDelegateAttribute]
    public delegate GlobalAssets __Gen_Hotfix_Delegate231();
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Transform __Gen_Hotfix_Delegate232();
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate233(int p0);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.UI.Image __Gen_Hotfix_Delegate234(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate235(object p0, int p1, object p2, object p3);
    [HotfixDelegateAttribute]
    public delegate HeadImageDownload __Gen_Hotfix_Delegate236();
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate237(object p0, object p1, bool p2, object p3, object p4);
    [HotfixDelegateAttribute]
    public delegate bool __Gen_Hotfix_Delegate238(object p0, object p1, object p2);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Texture2D __Gen_Hotfix_Delegate239(object p0, object p1);
    [HotfixDelegateAttribute]
    public delegate long __Gen_Hotfix_Delegate24(object p0);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate240(JumpType p0, JumpFormType p1, object p2);
    /// <summary>
    /// The Dictionary&lt;string, string&gt; comes back as a reference, not a copy. If the handler
    /// keeps its own reference to the same dictionary, later changes made on either side are seen
    /// by both. The result can also be null if the handler returns null.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate System.Collections.Generic.Dictionary<string, string> __Gen_Hotfix_Delegate241(object p0, object p1);
    /// <summary>
    /// It takes a long and returns a System.DateTime. DateTime is a struct, so the caller gets its
    /// own copy of the result and a handler cannot return null for it. An unassigned DateTime is
    /// DateTime.MinValue.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate System.DateTime __Gen_Hotfix_Delegate242(long p0);
    [HotfixDelegateAttribute]
    public delegate long __Gen_Hotfix_Delegate243();
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate244(long p0);
    [HotfixDelegateAttribute]
    public delegate long __Gen_Hotfix_Delegate245(long p0);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Color __Gen_Hotfix_Delegate246();
    [HotfixDelegateAttribute]
    public delegate VIPStatus __Gen_Hotfix_Delegate247(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate248(object p0, VIPStatus p1);
    [HotfixDelegateAttribute]
    public delegate SexClassify.Sex __Gen_Hotfix_Delegate249(object p0);
    [HotfixDelegateAttribute]
    public delegate long __Gen_Hotfix_Delegate25(object p0, object p1, long p2);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate250(object p0, SexClassify.Sex p1);
    [HotfixDelegateAttribute]
    public delegate QQVipType __Gen_Hotfix_Delegate251(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate252(object p0, QQVipType p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate253(object p0, bool p1, bool p2, bool p3);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate254(object p0, VIPStatus p1, bool p2, bool p3);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate255(object p0, bool p1);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate256(object p0, VIPStatus p1);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate257(object p0, PrivilegeEnter p1);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate258(object p0, QQVipType p1);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate259(object p0, SexClassify.Sex p1);
    [HotfixDelegateAttribute]
    public delegate string __Gen_Hotfix_Delegate26(object p0, object p1, object p2);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate260(object p0, ConfirmMsgType p1);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate261(object p0, object p1, object p2);
    [HotfixDelegateAttribute]
    public delegate string __Gen_Hotfix_Delegate262(object p0, int p1);
    [HotfixDelegateAttribute]
    public delegate string __Gen_Hotfix_Delegate263(int p0);
    [HotfixDelegateAttribute]
    public delegate Spine.Unity.SkeletonGraphic __Gen_Hotfix_Delegate264(object p0);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Mesh __Gen_Hotfix_Delegate265(object p0);
    [HotfixDelegateAttribute]
    public delegate TaskManager __Gen_Hotfix_Delegate266();
    /// <summary>
    /// The result is itself a delegate, a Func&lt;bool&gt;. The caller may keep it and invoke it
    /// later, possibly many times. Anything the handler captures inside that Func therefore stays
    /// reachable for as long as the caller holds on to it.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate System.Func<bool> __Gen_Hotfix_Delegate267(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate269(object p0, float p1, object p2);
    [HotfixDelegateAttribute]
    public delegate bool __Gen_Hotfix_Delegate27(object p0, object p1, bool p2);
    [HotfixDelegateAttribute]
    public delegate TopTip __Gen_Hotfix_Delegate270(object p0);
    [HotfixDelegateAttribute]
    public delegate TopTip __Gen_Hotfix_Delegate271();
    [HotfixDelegateAttribute]
    public delegate TopTipContext __Gen_Hotfix_Delegate272();
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate273(object p0, ButtonShaker.ShakeType p1);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate274(object p0);
    /// <summary>
    /// RuntimePlatform is a Unity enum, and it is passed here as its own type, not as object. This
    /// avoids boxing the value on each call and lets the handler switch on the enum directly.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate string __Gen_Hotfix_Delegate275(UnityEngine.RuntimePlatform p0);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Material __Gen_Hotfix_Delegate276(object p0);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Material[] __Gen_Hotfix_Delegate277(object p0);
    [HotfixDelegateAttribute]
    public delegate string __Gen_Hotfix_Delegate278(object p0, bool p1);
    /// <summary>
    /// The object[] parameter is an array, which is a reference type. The handler sees the caller's
    /// actual elements, and any element it assigns changes the caller's array. p0.Length gives how
    /// many values were passed, and that count can be zero.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate System.Collections.Hashtable __Gen_Hotfix_Delegate279(object[] p0);
    [HotfixDelegateAttribute]
    public delegate double __Gen_Hotfix_Delegate28(object p0);
    [HotfixDelegateAttribute]
    public delegate string[] __Gen_Hotfix_Delegate280(object p0, object p1);
    [HotfixDelegateAttribute]
    public delegate string __Gen_Hotfix_Delegate281(long p0);
    [HotfixDelegateAttribute]
    public delegate string __Gen_Hotfix_Delegate282(object p0, object[] p1);
    [HotfixDelegateAttribute]
    public delegate string __Gen_Hotfix_Delegate283(long p0, bool p1);
    [HotfixDelegateAttribute]
    public delegate long __Gen_Hotfix_Delegate284(System.DateTime p0);
    [HotfixDelegateAttribute]
    public delegate int __Gen_Hotfix_Delegate285(System.DateTime p0);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate286(float p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate287(float p0);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Color __Gen_Hotfix_Delegate288(object p0);
    /// <summary>
    /// Both p2 and p3 are out parameters, so a C# method bound here must assign both on every
    /// return path. The caller receives two cameras from one call. Neither value the caller's
    /// variables held before the call survives it.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate289(object p0, object p1, out UnityEngine.Camera p2, out UnityEngine.Camera p3);
    [HotfixDelegateAttribute]
    public delegate double __Gen_Hotfix_Delegate29(object p0, object p1, double p2);
    [HotfixDelegateAttribute]
    public delegate string __Gen_Hotfix_Delegate291(object p0, OperationFailureFeedbackType p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate292(OperationFailureFeedbackType p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate293(object p0, OperationFailureFeedbackType p1);
    [HotfixDelegateAttribute]
    public delegate DungeonDataBase __Gen_Hotfix_Delegate294();
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate295(object p0, DungeonData.Classify p1, object p2);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate296(object p0, DungeonData.Classify p1, object p2, object p3);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate297(object p0, DungeonData.Classify p1);
    [HotfixDelegateAttribute]
    public delegate DungeonDamageInfo __Gen_Hotfix_Delegate298(object p0, int p1);
    [HotfixDelegateAttribute]
    public delegate bool __Gen_Hotfix_Delegate299(object p0, FriendType p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate3(object p0, object p1, float p2, bool p3);
    [HotfixDelegateAttribute]
    public delegate float __Gen_Hotfix_Delegate30(object p0, object p1, float p2);
    /// <summary>
    /// This shape takes eight parameters, five of them int in a row, p2 to p6. A call site that
    /// shifts one of those ints by a position still compiles, so the meaning of each slot depends
    /// only on the order agreed between the caller and the handler.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate300(object p0, object p1, int p2, int p3, int p4, int p5, int p6, object p7);
    [HotfixDelegateAttribute]
    public delegate string __Gen_Hotfix_Delegate301(object p0, object p1, int p2);
    /// <summary>
    /// p1 is a List&lt;int&gt; passed by ref, which gives the handler two separate powers. Calling
    /// Add or Clear on p1 changes the list the caller holds. Assigning p1 = new List&lt;int&gt;()
    /// makes the caller's variable point at the new list, and the old list is no longer reachable
    /// through that variable.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate int __Gen_Hotfix_Delegate302(object p0, ref System.Collections.Generic.List<int> p1, object p2);
    [HotfixDelegateAttribute]
    public delegate DungeonInviteGuideData __Gen_Hotfix_Delegate303();
    [HotfixDelegateAttribute]
    public delegate DungeonData __Gen_Hotfix_Delegate304();
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate305(int p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate306(int p0, DungeonData.Classify p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate307(DungeonSceneManager.AssetName p0, object p1, object p2);
    /// <summary>
    /// The result is a UnityEngine.Coroutine, and values of that type come from
    /// MonoBehaviour.StartCoroutine. Unlike the shapes that return an IEnumerator, the work is
    /// therefore already running when the handler returns it. The caller can only wait on the
    /// handle or pass it to StopCoroutine.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Coroutine __Gen_Hotfix_Delegate308(DungeonData.Classify p0, object p1, object p2);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate309(object p0, object p1, bool p2, bool p3);
    [HotfixDelegateAttribute]
    public delegate LitJson.JsonData[] __Gen_Hotfix_Delegate31(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate310(object p0, bool p1, bool p2, bool p3, bool p4);
    [HotfixDelegateAttribute]
    public delegate int __Gen_Hotfix_Delegate311(object p0, float p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate312(object p0, int p1, DungeonData.Classify p2);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate313(object p0, int p1, bool p2, bool p3);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate314(object p0, DungeonData.Classify p1);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate315(object p0);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate316(DungeonData.Classify p0, object p1);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate317(object p0, int p1, DungeonData.Classify p2);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate318(object p0, bool p1, bool p2, UnityEngine.Vector2 p3, int p4);
    /// <summary>
    /// Color32 is four bytes, one each for red, green, blue and alpha, and it is passed by value.
    /// The handler gets its own copy, so changing a channel on p1 has no effect on the caller's
    /// color.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate319(object p0, UnityEngine.Color32 p1);
    [HotfixDelegateAttribute]
    public delegate LitJson.JsonData[] __Gen_Hotfix_Delegate32(object p0, object p1);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate320(object p0, int p1);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.UI.LayoutElement __Gen_Hotfix_Delegate321(object p0);
    [HotfixDelegateAttribute]
    public delegate System.Collections.Generic.List<string> __Gen_Hotfix_Delegate322(object p0);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.UI.Button __Gen_Hotfix_Delegate323(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate324(object p0, int p1, object p2, object p3, bool p4);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate325(object p0, int p1, object p2, object p3, object p4, bool p5, object p6);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate326(object p0, UnityEngine.Vector3 p1, EmojiStatus p2);
    [HotfixDelegateAttribute]
    public delegate string __Gen_Hotfix_Delegate327(EmojiStatus p0);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate328(object p0, EmojiStatus p1);
    [HotfixDelegateAttribute]
    public delegate FriendData __Gen_Hotfix_Delegate329(object p0);
    [HotfixDelegateAttribute]
    public delegate LitJson.JsonData __Gen_Hotfix_Delegate33(object p0, object p1);
    [HotfixDelegateAttribute]
    public delegate RelationData __Gen_Hotfix_Delegate330(object p0);
    [HotfixDelegateAttribute]
    public delegate RelationData __Gen_Hotfix_Delegate331(object p0, int p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate332(object p0, int p1, FriendType p2, bool p3, object p4, bool p5);
    [HotfixDelegateAttribute]
    public delegate FriendData __Gen_Hotfix_Delegate333(object p0, int p1);
    [HotfixDelegateAttribute]
    public delegate System.Collections.Generic.List<FriendData> __Gen_Hotfix_Delegate334(object p0);
    [HotfixDelegateAttribute]
    public delegate System.Collections.Generic.List<FriendData> __Gen_Hotfix_Delegate335(object p0, object p1);
    [HotfixDelegateAttribute]
    public delegate System.Collections.Generic.List<FriendData> __Gen_Hotfix_Delegate336(object p0, FriendType p1);
    [HotfixDelegateAttribute]
    public delegate bool __Gen_Hotfix_Delegate337(object p0, FriendType[] p1);
    [HotfixDelegateAttribute]
    public delegate System.Collections.Generic.List<RelationData> __Gen_Hotfix_Delegate338(object p0);
    [HotfixDelegateAttribute]
    public delegate FucUnlockData __Gen_Hotfix_Delegate339(object p0, object p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate34(object p0, bool p1);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Vector2 __Gen_Hotfix_Delegate340(object p0, object p1, object p2);
    [HotfixDelegateAttribute]
    public delegate FunPropStatus __Gen_Hotfix_Delegate341(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate342(object p0, FunPropData_Protect.StatusType p1, int p2);
    [HotfixDelegateAttribute]
    public delegate FunPropType __Gen_Hotfix_Delegate343(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate344(object p0, FunPropType p1);
    [HotfixDelegateAttribute]
    public delegate FunPropData __Gen_Hotfix_Delegate345(object p0, FunPropType p1);
    [HotfixDelegateAttribute]
    public delegate bool __Gen_Hotfix_Delegate346(object p0, FunPropType p1, bool p2);
    [HotfixDelegateAttribute]
    public delegate string __Gen_Hotfix_Delegate347(object p0, FunPropType p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate348(object p0, FunPropType p1, object p2);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate349(object p0, FunPropType p1);
    [HotfixDelegateAttribute]
    public delegate InviteModel __Gen_Hotfix_Delegate35();
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate350(object p0, FunPropType p1, object p2, object p3);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate351(object p0, int p1, FriendProtectPropStatus p2, bool p3, bool p4);
    [HotfixDelegateAttribute]
    public delegate ProtectPropUseParam __Gen_Hotfix_Delegate352(object p0, int p1, object p2);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate353(object p0, int p1, FriendProtectPropStatus p2, int p3);
    [HotfixDelegateAttribute]
    public delegate bool __Gen_Hotfix_Delegate354(object p0, int p1, FriendProtectPropStatus p2, bool p3, bool p4);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate355();
    [HotfixDelegateAttribute]
    public delegate FunPropSpine __Gen_Hotfix_Delegate356();
    [HotfixDelegateAttribute]
    public delegate System.Collections.Generic.List<ProtectPropFriendData> __Gen_Hotfix_Delegate357(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate358(object p0, FriendProtectPropStatus p1);
    [HotfixDelegateAttribute]
    public delegate FriendProtectPropStatus __Gen_Hotfix_Delegate359(object p0);
    [HotfixDelegateAttribute]
    public delegate System.Collections.Generic.List<InviteInfo> __Gen_Hotfix_Delegate36();
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate360(object p0, int p1, FriendProtectPropStatus p2, bool p3, bool p4);
    [HotfixDelegateAttribute]
    public delegate UIFunPropUse __Gen_Hotfix_Delegate361();
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate362(int p0, object p1, object p2, object p3);
    [HotfixDelegateAttribute]
    public delegate System.Collections.Generic.List<ProtectPropFriendData> __Gen_Hotfix_Delegate363(object p0, object p1);
    /// <summary>
    /// It returns a bool and can also rewrite both of the caller's string variables through p1 and
    /// p2. Since strings are immutable, ref is the only way the handler can hand back different
    /// text for each one. The caller must pass assigned variables for both.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate bool __Gen_Hotfix_Delegate364(object p0, ref string p1, ref string p2);
    [HotfixDelegateAttribute]
    public delegate GuideID __Gen_Hotfix_Delegate365(object p0);
    /// <summary>
    /// p1 is an int[] passed as a reference. If the handler is a C# iterator, the enumerator it
    /// returns reads the array only when it is stepped. Elements the caller changes after the call
    /// but before a given MoveNext are therefore seen by that step.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate366(object p0, int[] p1);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate367(object p0, object p1, object p2, int p3);
    /// <summary>
    /// This is the last shape in the file: four object values and an int, bound by position,
    /// returning an IEnumerator. If the handler is a C# iterator, all five arguments are captured
    /// when it is called. They stay reachable until the enumerator is stepped to its end or
    /// dropped.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate368(object p0, object p1, object p2, object p3, int p4);
}
