/*
 * Declares delegate types tagged with xLua's HotfixDelegateAttribute, so that xLua's hotfix code
 * generation and injection have ready-made signatures through which a patched C# member can hand
 * its call to a Lua function. Each delegate fixes one pairing of return type and parameter list,
 * and matching is by that signature alone, so neither the numeric suffix nor the order of
 * declarations matters. Reference-type arguments are mostly typed as object, which lets one
 * delegate serve every member of the same shape. Value-type arguments, ref and out parameters and
 * results keep their declared types. Under xLua's convention an instance member passes its
 * instance first as object, so a delegate whose first parameter is not object can only serve a
 * member without an instance argument.
 */
using System;
using System.Collections.Generic;
using XLua;

namespace XLua
{

	/// <summary>
	/// The smallest possible shape: no arguments and no result. With no leading object there is no
	/// instance slot, so it fits only a member without an instance argument and with an empty
	/// parameter list.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate5();

	/// <summary>
	/// Parameterless delegates that differ only in result, such as int here, bool in Delegate38 and
	/// string in Delegate50, must each be declared, because a C# delegate type is fixed to one
	/// return type and cannot stand in for another.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate37();

	/// <summary>
	/// A Lua function cannot run as a C# iterator block, so a replacement routed through an
	/// IEnumerator-returning delegate has to return an object that implements IEnumerator rather
	/// than yielding itself.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate39();

	/// <summary>
	/// Declared after Delegate39, which has no effect, since lookup goes by signature and never by
	/// declaration order or suffix.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate38();

	/// <summary>
	/// Both arguments are object. If the member has an instance, p0 is that instance and p1 is one
	/// reference argument; a member without an instance could instead use both slots as plain
	/// reference arguments.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate40(object p0, object p1);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate41(object p0, object p1, int p2);

	/// <summary>
	/// The parameter list matches Delegate40, and only the Sprite result sets it apart, so changing
	/// either result type would make the two collide as one shape.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate42(object p0, object p1);

	/// <summary>
	/// The int keeps its own type instead of object, so the value reaches Lua without being boxed;
	/// with nothing in front of it there is no instance slot.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate43(int p0);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate44(bool p0);

	[HotfixDelegateAttribute]
	public delegate FirstPayModel __Gen_Hotfix_Delegate45();

	/// <summary>
	/// The first parameter is ShopType rather than object, so this shape has no instance slot; the
	/// object in third position is an ordinary reference argument.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate46(ShopType p0, bool p1, object p2);

	/// <summary>
	/// Same types as Delegate46 minus the bool, but in a different order: object comes first here,
	/// so this one does have an instance slot, and argument order is part of the signature.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate47(object p0, ShopType p1);

	/// <summary>
	/// Instance plus one int with no result, one of the most reusable shapes; any void member of an
	/// instance taking a single int can share it.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate48(object p0, int p1);

	/// <summary>
	/// Generic results keep their full type argument, so List&lt;OnlineReward&gt; and
	/// List&lt;int&gt; in Delegate458 are separate shapes even though both are lists.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<OnlineReward> __Gen_Hotfix_Delegate49();

	[HotfixDelegateAttribute]
	public delegate string __Gen_Hotfix_Delegate50();

	[HotfixDelegateAttribute]
	public delegate OnlineReward __Gen_Hotfix_Delegate51();

	/// <summary>
	/// The only parameters are int then object, the reverse of Delegate48; swapping the two would
	/// give a different delegate type.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate52(int p0, object p1);

	[HotfixDelegateAttribute]
	public delegate LitJson.JsonData __Gen_Hotfix_Delegate53(object p0);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate54(object p0, float p1, bool p2);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate55(object p0, bool p1, bool p2);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate56(object p0, long p1);

	/// <summary>
	/// TimeSpan is a value-type result, so it comes back with its own type and needs no cast from
	/// object.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate System.TimeSpan __Gen_Hotfix_Delegate57(object p0);

	/// <summary>
	/// Five parameters with object in first and fourth position: the first is the instance when one
	/// exists, and the fourth is a reference argument typed as object.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate369(object p0, bool p1, bool p2, object p3, int p4);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate370(object p0, bool p1, int p2);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate371(object p0, AttackStatus p1);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate372(object p0, StealStatus p1);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate373(object p0, CameraStatus p1);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate374(object p0, GuideEvent p1);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate375(object p0, WinID p1);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate376(object p0, GuideID p1);

	[HotfixDelegateAttribute]
	public delegate GuideConfig __Gen_Hotfix_Delegate377();

	[HotfixDelegateAttribute]
	public delegate DialogConfigItem __Gen_Hotfix_Delegate378(object p0, int p1);

	[HotfixDelegateAttribute]
	public delegate FingerConfigItem __Gen_Hotfix_Delegate379(object p0, int p1);

	[HotfixDelegateAttribute]
	public delegate GuideMgr __Gen_Hotfix_Delegate380();

	/// <summary>
	/// Delegates 381, 382 and 383 share a prefix and each adds one trailing argument (Vector3, then
	/// bool). Trailing optional arguments do not let one delegate cover the longer lists, so each
	/// length is its own type.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate381(object p0, object p1, object p2, UnityEngine.Vector2 p3);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate382(object p0, object p1, object p2, UnityEngine.Vector2 p3, UnityEngine.Vector3 p4);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate383(object p0, object p1, object p2, UnityEngine.Vector2 p3, UnityEngine.Vector3 p4, bool p5);

	[HotfixDelegateAttribute]
	public delegate GuideTarget __Gen_Hotfix_Delegate384(object p0, object p1);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate385(object p0, GuideID p1, object p2);

	/// <summary>
	/// The array parameter keeps the object[] type instead of collapsing to object, so this shape
	/// differs from one taking three plain object arguments.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate386(object p0, GuideEvent p1, object[] p2);

	/// <summary>
	/// Same parameters as Delegate388 below, differing only in the bool result; both are needed to
	/// cover a query and a void handler that take the same arguments.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate387(object p0, GuideEvent p1);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate388(object p0, GuideEvent p1);

	[HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate389(object p0, GuideID p1);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate390(object p0, GuideID p1);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate391(object p0, object p1, UnityEngine.Vector2 p2);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate392(object p0, object p1, UnityEngine.Vector2 p2, UnityEngine.Vector2 p3, bool p4);

	/// <summary>
	/// Two object arguments are split by a float, so object in second or third position alone does
	/// not say which slot is the instance; only p0 can be.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate393(object p0, float p1, object p2);

	[HotfixDelegateAttribute]
	public delegate GuideTarget __Gen_Hotfix_Delegate394(object p0);

	[HotfixDelegateAttribute]
	public delegate GuideLocalData __Gen_Hotfix_Delegate395();

	/// <summary>
	/// Delegates 396 and 401 share the IslandData result and differ only in the object parameter,
	/// which separates a member with an instance slot from one without.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate IslandData __Gen_Hotfix_Delegate396(object p0);

	[HotfixDelegateAttribute]
	public delegate LitJson.JsonData __Gen_Hotfix_Delegate397(object p0, object p1, object p2);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate398(object p0, object p1, UnityEngine.Vector2 p2, UnityEngine.Vector2 p3);

	[HotfixDelegateAttribute]
	public delegate GuideServerNew __Gen_Hotfix_Delegate399();

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate400(int p0, int p1, bool p2);

	[HotfixDelegateAttribute]
	public delegate IslandData __Gen_Hotfix_Delegate401();

	[HotfixDelegateAttribute]
	public delegate UIGuide __Gen_Hotfix_Delegate402();

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate403(object p0, object p1, UnityEngine.Vector3 p2);

	[HotfixDelegateAttribute]
	public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate404(object p0);

	[HotfixDelegateAttribute]
	public delegate IslandButton __Gen_Hotfix_Delegate405();

	/// <summary>
	/// A ref argument must match the caller's variable type exactly, so
	/// List&lt;ConfirmContentItem&gt; cannot be widened to object here. xLua passes the current
	/// value into Lua and takes the updated value from an extra return value after the bool.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate406(object p0, object p1, ref System.Collections.Generic.List<ConfirmContentItem> p2);

	[HotfixDelegateAttribute]
	public delegate UnityEngine.UI.Text __Gen_Hotfix_Delegate407(object p0, bool p1);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate408(object p0, object p1, long p2);

	[HotfixDelegateAttribute]
	public delegate ConfirmPanel __Gen_Hotfix_Delegate409();

	[HotfixDelegateAttribute]
	public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate410(object p0, int p1);

	[HotfixDelegateAttribute]
	public delegate Shield __Gen_Hotfix_Delegate411(object p0);

	[HotfixDelegateAttribute]
	public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate413(int p0, int p1);

	[HotfixDelegateAttribute]
	public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate414(int p0);

	[HotfixDelegateAttribute]
	public delegate UnityEngine.AssetBundle __Gen_Hotfix_Delegate415(int p0);

	[HotfixDelegateAttribute]
	public delegate string __Gen_Hotfix_Delegate416(int p0, int p1, float p2);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate417(object p0, object p1, UnityEngine.Vector3 p2);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate418(object p0, float p1, float p2, object p3);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate419(object p0, float p1, float p2, object p3);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate420(object p0, bool p1, bool p2);

	[HotfixDelegateAttribute]
	public delegate StealData __Gen_Hotfix_Delegate421(object p0);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate422(object p0, Language.TextEffectType p1);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate423(object p0, Language.FontType p1);

	/// <summary>
	/// The out string is not handed to Lua; xLua reads it from the Lua function's second return
	/// value, after the bool that becomes the delegate result.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate424(object p0, out string p1);

	/// <summary>
	/// string[] as a result keeps its array type, while p0 still collapses to object, showing that
	/// only parameters, and not results, are widened.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate string[] __Gen_Hotfix_Delegate425(object p0);

	[HotfixDelegateAttribute]
	public delegate UnityEngine.Vector2 __Gen_Hotfix_Delegate426(int p0, float p1);

	[HotfixDelegateAttribute]
	public delegate UnityEngine.Vector2 __Gen_Hotfix_Delegate427(int p0);

	[HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<string, string> __Gen_Hotfix_Delegate428();

	/// <summary>
	/// The first parameter is Platform rather than object, so there is no instance slot;
	/// Delegate430 takes the same Platform argument but returns string[], another shape.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<string, string> __Gen_Hotfix_Delegate429(Platform p0, object p1);

	[HotfixDelegateAttribute]
	public delegate string[] __Gen_Hotfix_Delegate430(Platform p0);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate431(object p0, UIConfirmResult p1);

	[HotfixDelegateAttribute]
	public delegate UnityEngine.UI.Button __Gen_Hotfix_Delegate432(object p0, object p1);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate433(object p0, int p1, float p2);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate434(int p0, UnityEngine.Vector3 p1, object p2);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate435(object p0, object p1, UnityEngine.Vector3 p2, int p3);

	[HotfixDelegateAttribute]
	public delegate System.Collections.Hashtable __Gen_Hotfix_Delegate436(object p0, int p1);

	[HotfixDelegateAttribute]
	public delegate UnityEngine.SystemLanguage __Gen_Hotfix_Delegate437();

	[HotfixDelegateAttribute]
	public delegate IOSNative __Gen_Hotfix_Delegate438();

	[HotfixDelegateAttribute]
	public delegate GuideAudioPlayer __Gen_Hotfix_Delegate439();

	[HotfixDelegateAttribute]
	public delegate GuideClickTarget __Gen_Hotfix_Delegate440(object p0);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate441(object p0, object p1, float p2, UnityEngine.Vector3 p3);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate442(object p0, object p1, bool p2, float p3, float p4);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate443(object p0, UnityEngine.Vector2 p1, UnityEngine.Vector2 p2, float p3);

	[HotfixDelegateAttribute]
	public delegate GuideMaskTarget __Gen_Hotfix_Delegate444(object p0);

	/// <summary>
	/// The longest list in this set, with eight parameters. Object, bool and float alternate, and
	/// every position counts, so a member with the same types in another order would need its own
	/// delegate.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate445(object p0, object p1, bool p2, float p3, object p4, float p5, bool p6, object p7);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate446(object p0, object p1, bool p2, float p3, object p4, float p5);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate447(object p0, object p1, bool p2, float p3, object p4);

	[HotfixDelegateAttribute]
	public delegate PuzzleGuideData __Gen_Hotfix_Delegate448();

	[HotfixDelegateAttribute]
	public delegate SuperWheelGuideData __Gen_Hotfix_Delegate449();

	[HotfixDelegateAttribute]
	public delegate OnlineBoxData __Gen_Hotfix_Delegate450();

	/// <summary>
	/// Six parameters: an instance slot, two Vector3 values and three floats. All five value-type
	/// arguments keep their own types, so none is boxed on the way to Lua.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate451(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, float p3, float p4, float p5);

	[HotfixDelegateAttribute]
	public delegate PetSkillType __Gen_Hotfix_Delegate452(object p0);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate453(object p0, PetSkillType p1);

	[HotfixDelegateAttribute]
	public delegate PetUseScene __Gen_Hotfix_Delegate454(object p0);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate455(object p0, PetUseScene p1);

	[HotfixDelegateAttribute]
	public delegate PetStatus __Gen_Hotfix_Delegate456(object p0);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate457(object p0, PetStatus p1);

	[HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<int> __Gen_Hotfix_Delegate458();

	[HotfixDelegateAttribute]
	public delegate PetData __Gen_Hotfix_Delegate459(int p0);

	[HotfixDelegateAttribute]
	public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate460(int p0);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate461(int p0, bool p1);

	[HotfixDelegateAttribute]
	public delegate PetCameraController __Gen_Hotfix_Delegate462();

	[HotfixDelegateAttribute]
	public delegate UnityEngine.Texture __Gen_Hotfix_Delegate463(object p0, int p1, bool p2);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate464(object p0, int p1, bool p2, UnityEngine.Vector3 p3);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate465(object p0, int p1, motionType p2);

	/// <summary>
	/// The list starts with Vector3 rather than object, so the three vectors and two reference
	/// arguments all belong to a member without an instance slot.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate466(UnityEngine.Vector3 p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, object p3, object p4);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate467(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, UnityEngine.Vector3 p3, object p4, object p5, object p6, object p7);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate468(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate469(UnityEngine.Vector3 p0, UnityEngine.Vector3 p1, int p2);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate470(UnityEngine.Vector3 p0, float p1);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate471(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, int p3);

	/// <summary>
	/// Quaternion is a value type and keeps its own type, like the Vector types around it.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate472(object p0, object p1, UnityEngine.Vector3 p2, UnityEngine.Quaternion p3, float p4);

	[HotfixDelegateAttribute]
	public delegate PetModel __Gen_Hotfix_Delegate473(object p0);

	[HotfixDelegateAttribute]
	public delegate UnityEngine.Texture __Gen_Hotfix_Delegate474(object p0, int p1, object p2);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate475(object p0, bool p1, UnityEngine.Vector3 p2);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate476(object p0, int p1, float p2, float p3);

	[HotfixDelegateAttribute]
	public delegate UIPetCard __Gen_Hotfix_Delegate477(int p0);

	/// <summary>
	/// A single PetGuideTrans argument with no object before it, so there is no instance slot and
	/// the Transform result is returned for that one argument.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate UnityEngine.Transform __Gen_Hotfix_Delegate478(PetGuideTrans p0);

	[HotfixDelegateAttribute]
	public delegate UIPetCard __Gen_Hotfix_Delegate479(object p0, int p1);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate480(object p0, UnityEngine.Vector3 p1, int p2);

	[HotfixDelegateAttribute]
	public delegate UnityEngine.Vector2 __Gen_Hotfix_Delegate481(object p0);

	[HotfixDelegateAttribute]
	public delegate UISkillSelector __Gen_Hotfix_Delegate482();

	[HotfixDelegateAttribute]
	public delegate PetModel __Gen_Hotfix_Delegate483();

	[HotfixDelegateAttribute]
	public delegate UnityEngine.Transform __Gen_Hotfix_Delegate484(int p0);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate485(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, float p3);

	[HotfixDelegateAttribute]
	public delegate UnityEngine.WWWForm __Gen_Hotfix_Delegate486(object p0, object p1);

	[HotfixDelegateAttribute]
	public delegate UnityEngine.MonoBehaviour __Gen_Hotfix_Delegate487(object p0);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate495(object p0, object[] p1);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate497(QuitSource p0);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate498(object p0, object p1, object p2, object p3, object p4, object p5);

	[HotfixDelegateAttribute]
	public delegate RewardItem __Gen_Hotfix_Delegate499(object p0, int p1);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate500(object p0, object p1, object p2, long p3, int p4);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate501(object p0, object p1, int p2, bool p3, object p4, object p5);

	/// <summary>
	/// Delegates 503 to 510 and 513 all return RewardObject but differ in their arguments; each
	/// distinct list needs its own entry, even though the result is the same.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate DisplayRewardStrategy __Gen_Hotfix_Delegate502(object p0, object p1, object p2);

	[HotfixDelegateAttribute]
	public delegate RewardObject __Gen_Hotfix_Delegate503(object p0);

	[HotfixDelegateAttribute]
	public delegate RewardObject __Gen_Hotfix_Delegate504(object p0, bool p1);

	[HotfixDelegateAttribute]
	public delegate RewardObject __Gen_Hotfix_Delegate505(object p0, float p1);

	[HotfixDelegateAttribute]
	public delegate RewardObject __Gen_Hotfix_Delegate506(object p0, RewardSourceType p1);

	[HotfixDelegateAttribute]
	public delegate RewardObject __Gen_Hotfix_Delegate507(object p0, object p1, object p2);

	[HotfixDelegateAttribute]
	public delegate RewardObject __Gen_Hotfix_Delegate508(object p0, object p1);

	[HotfixDelegateAttribute]
	public delegate RewardObject __Gen_Hotfix_Delegate509(object p0, object p1, bool p2);

	/// <summary>
	/// Delegate511 below has exactly these parameters but returns nothing, so the void and
	/// RewardObject versions are separate types.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate RewardObject __Gen_Hotfix_Delegate510(object p0, object p1, object p2, bool p3, int p4);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate511(object p0, object p1, object p2, bool p3, int p4);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate512(object p0, object p1, long p2, int p3);

	[HotfixDelegateAttribute]
	public delegate RewardObject __Gen_Hotfix_Delegate513(object p0, int p1);

	[HotfixDelegateAttribute]
	public delegate DynamicSpineConfig __Gen_Hotfix_Delegate514(object p0, object p1, object p2);

	/// <summary>
	/// A nested type such as GlobalChatMsg.MatchMsgType is written with its outer type and keeps
	/// that exact type in the signature, just like a top-level one.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate GlobalChatMsg __Gen_Hotfix_Delegate515(object p0, int p1, object p2, GlobalChatMsg.MatchMsgType p3);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate516(object p0, object p1, float p2, object p3);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate517(object p0, GlobalChatMsg.MatchMsgType p1);

	[HotfixDelegateAttribute]
	public delegate GlobalChatMsg __Gen_Hotfix_Delegate518(object p0, int p1);

	[HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate519(object p0, GlobalChatMsg.MatchMsgType p1);

	[HotfixDelegateAttribute]
	public delegate UnityEngine.Transform __Gen_Hotfix_Delegate520(object p0, object p1, object p2);

	[HotfixDelegateAttribute]
	public delegate UnityEngine.Transform __Gen_Hotfix_Delegate521(object p0, object p1);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate522(object p0, GlobalChatMsg.MatchMsgType p1);

    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate523(ShopType p0, object p1, object p2);

	[HotfixDelegateAttribute]
	public delegate AttackTargetPanel __Gen_Hotfix_Delegate524();

	[HotfixDelegateAttribute]
	public delegate AttackTargetData __Gen_Hotfix_Delegate525(object p0);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate526(float p0, object p1, bool p2);

	[HotfixDelegateAttribute]
	public delegate TabButton __Gen_Hotfix_Delegate527(object p0);

	[HotfixDelegateAttribute]
	public delegate AttackTargetListItem __Gen_Hotfix_Delegate528(object p0);

	[HotfixDelegateAttribute]
	public delegate BadGuysData __Gen_Hotfix_Delegate529(object p0);

	[HotfixDelegateAttribute]
	public delegate CheckIslandInfo __Gen_Hotfix_Delegate530(object p0);

	[HotfixDelegateAttribute]
	public delegate UnityEngine.Transform __Gen_Hotfix_Delegate531(object p0, int p1, int p2);

	[HotfixDelegateAttribute]
	public delegate VirtualList __Gen_Hotfix_Delegate532(int p0);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate533(object p0, int p1, int p2, object p3);

	[HotfixDelegateAttribute]
	public delegate UIBadmanResultData __Gen_Hotfix_Delegate534();

	[HotfixDelegateAttribute]
	public delegate string __Gen_Hotfix_Delegate535(object p0, long p1);

	[HotfixDelegateAttribute]
	public delegate UIBadmanResultData.AttackData __Gen_Hotfix_Delegate536(object p0);

	[HotfixDelegateAttribute]
	public delegate UIBadmanResultData.HeadData[] __Gen_Hotfix_Delegate537(object p0);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate538(object p0, object p1, object p2, int p3, int p4, int p5, UIBadmanResultData.ResultType p6);

	/// <summary>
	/// UIBanner.Type comes first, so there is no instance slot. Delegate540 takes the same two
	/// arguments but returns IEnumerator, and Delegate541 puts an object in front of them to give
	/// an instance slot.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate539(UIBanner.Type p0, int p1);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate540(UIBanner.Type p0, int p1);

	[HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate541(object p0, UIBanner.Type p1, int p2);

	[HotfixDelegateAttribute]
	public delegate BeyondFriendController __Gen_Hotfix_Delegate542();

	[HotfixDelegateAttribute]
	public delegate BeyondFriendRankData __Gen_Hotfix_Delegate543(object p0);

	[HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<BeyondFriendRankData> __Gen_Hotfix_Delegate544(object p0);

	[HotfixDelegateAttribute]
	public delegate BeyondFriendData __Gen_Hotfix_Delegate545(object p0);

	[HotfixDelegateAttribute]
	public delegate GameTask __Gen_Hotfix_Delegate546();

	/// <summary>
	/// KeyValuePair&lt;string, int&gt; is a struct, so it keeps its full generic type instead of
	/// becoming object.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate547(object p0, object p1, System.Collections.Generic.KeyValuePair<string, int> p2);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate548(object p0, object p1, int p2, int p3);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate549(object p0, float p1, bool p2, int p3, int p4);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate550(bool p0, float p1);

	[HotfixDelegateAttribute]
	public delegate UnityEngine.Vector2 __Gen_Hotfix_Delegate551();

	/// <summary>
	/// The only argument is the nested CanvasSortOrder.Order type and the result is an int, with no
	/// instance slot in front.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate552(CanvasSortOrder.Order p0);

	[HotfixDelegateAttribute]
	public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate553(object p0, FillCenterType p1);

	/// <summary>
	/// The result is itself a delegate type, UnityAction&lt;FriendsItemData&gt;, so a Lua
	/// replacement has to return something xLua can convert to that delegate.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate UnityEngine.Events.UnityAction<FriendsItemData> __Gen_Hotfix_Delegate554(object p0);

	[HotfixDelegateAttribute]
	public delegate FriendsList __Gen_Hotfix_Delegate555(object p0);

	/// <summary>
	/// Three float arguments after the instance slot and a float result, all kept as float, so no
	/// value is boxed in either direction.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate float __Gen_Hotfix_Delegate556(object p0, float p1, float p2, float p3);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate557(object p0, object p1, NoMessageWrapper.TextBgType p2);

	[HotfixDelegateAttribute]
	public delegate SendFriendsContext __Gen_Hotfix_Delegate558();

	[HotfixDelegateAttribute]
	public delegate FriendsItemData[] __Gen_Hotfix_Delegate559(object p0);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate560(object p0, SocialListItem.SourceType p1);

	[HotfixDelegateAttribute]
	public delegate CommunityView __Gen_Hotfix_Delegate561();

	/// <summary>
	/// Color sits between two runs of object parameters and keeps its value type. The object in the
	/// last slot is again a plain reference argument.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate562(object p0, object p1, object p2, object p3, object p4, UnityEngine.Color p5, object p6);

	[HotfixDelegateAttribute]
	public delegate MainMissionData __Gen_Hotfix_Delegate563();

	[HotfixDelegateAttribute]
	public delegate DailyTaskModule __Gen_Hotfix_Delegate564();

	[HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<DailyTaskData> __Gen_Hotfix_Delegate565();

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate566(object p0, long p1, object p2);

	[HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate567(object p0, TencentShareType p1);

	[HotfixDelegateAttribute]
	public delegate System.Collections.Generic.IEnumerable<string> __Gen_Hotfix_Delegate568(object p0);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate569(object p0, TencentShareType p1, object p2);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate570(object p0, TencentShareType p1, object p2, object p3);

	[HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate571(object p0, object p1, object p2, object p3, object p4);

	/// <summary>
	/// Here object is the declared result itself, not a widened reference parameter, so the Lua
	/// value comes back as an object with no further conversion.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate object __Gen_Hotfix_Delegate572(object p0, TencentShareType p1);

	/// <summary>
	/// The bool and the TencentShareType value in second and third place both keep their types, and
	/// p0 remains the only possible instance slot.
	/// </summary>
	[HotfixDelegateAttribute]
	public delegate string __Gen_Hotfix_Delegate573(object p0, bool p1, TencentShareType p2);
}
