/*
 * Declares delegate types in the XLua namespace, each marked with HotfixDelegate so xLua's hotfix
 * support can route a C# member through a Lua function whose parameters and return type match.
 * None of them holds state or calls another; each is only a signature, and a member can use one
 * only when its whole parameter list and return type line up. Class-typed arguments are mostly
 * declared as object, while enums, Unity structs, arrays and return types keep their exact types,
 * so one delegate can fit any member with the same shape. Declarations are ordered by name as
 * text, which is why 58 sits between 579 and 580.
 */
namespace XLua
{
    using System;

    /// <summary>
    /// Takes one object and returns a FriendsData. C# delegate types are not interchangeable even
    /// when their signatures are identical, so code binding a handler must use this exact type and
    /// not a look-alike with the same parameters.
    /// </summary>
    [HotfixDelegate]
    public delegate FriendsData __Gen_Hotfix_Delegate574(object p0);
    [HotfixDelegate]
    public delegate WheelShare __Gen_Hotfix_Delegate575(object p0);
    /// <summary>
    /// Has no parameters at all, so it can only wrap a member that takes no inputs, such as a
    /// static getter. The delegates that start with an object always receive at least one argument
    /// and cannot stand in for this one.
    /// </summary>
    [HotfixDelegate]
    public delegate FriendsController __Gen_Hotfix_Delegate576();
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate577(object p0, bool p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate578(object p0, object p1, ShopType p2);
    /// <summary>
    /// Keeps the enum typed in second place among six arguments. Enum values are passed by value,
    /// so the handler gets a copy and cannot change the caller's variable through it.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate579(object p0, SureQuietMessageType p1, object p2, object p3, object p4, object p5);
    /// <summary>
    /// Sorted here, after 579, because names compare as text, so "58" falls between "579" and
    /// "580". The result is a List&lt;int&gt;, a reference type, so null is a legal return and
    /// callers have to allow for it.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<int> __Gen_Hotfix_Delegate58(object p0);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate580(object p0, TencentShareType p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate581(object p0, TencentShareType p1, bool p2);
    [HotfixDelegate]
    public delegate TencentQuietMessage __Gen_Hotfix_Delegate582();
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate583(object p0, object p1, bool p2);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<string> __Gen_Hotfix_Delegate584(object p0, object p1, object p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate585(object p0, ShopType p1);
    [HotfixDelegate]
    public delegate HandbookMgr __Gen_Hotfix_Delegate586();
    [HotfixDelegate]
    public delegate CheckIslandInfo.JumpInfo __Gen_Hotfix_Delegate587(object p0);
    /// <summary>
    /// Same as 589 below except for the final int. Because matching uses the whole signature,
    /// adding or removing one parameter on a member means picking a different delegate, not reusing
    /// this one.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate588(object p0, int p1, object p2, object p3, bool p4, int p5);
    /// <summary>
    /// Seven arguments, with two ints at the end. Their order is positional only, so swapping p5
    /// and p6 at a call site would compile without error and silently change the meaning.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate589(object p0, int p1, object p2, object p3, bool p4, int p5, int p6);
    [HotfixDelegate]
    public delegate UnityEngine.WWWForm __Gen_Hotfix_Delegate59(object p0);
    /// <summary>
    /// The Action array keeps its type instead of becoming object. The handler receives the same
    /// array reference, so replacing elements changes what the caller sees, but assigning a new
    /// array to the parameter does not.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate590(object p0, System.Action[] p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate591(object p0, object p1, System.Action[] p2);
    /// <summary>
    /// Returns an IEnumerator, which does nothing until something enumerates it, for example
    /// Unity's StartCoroutine. The Vector3 is a struct and arrives as a copy, so changes to it stay
    /// inside the handler.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate592(object p0, UnityEngine.Vector3 p1, object p2, float p3);
    [HotfixDelegate]
    public delegate UIIslandUpgrade __Gen_Hotfix_Delegate593(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate594(object p0, HandleType p1, object p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate595(object p0, int p1, UnityEngine.Vector3 p2, object p3);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate596(object p0, int p1, int p2, int p3, int p4);
    [HotfixDelegate]
    public delegate UnityEngine.Material __Gen_Hotfix_Delegate597();
    [HotfixDelegate]
    public delegate IslandData __Gen_Hotfix_Delegate598(object p0, int p1);
    [HotfixDelegate]
    public delegate LeaderboardData __Gen_Hotfix_Delegate599(object p0);
    /// <summary>
    /// A one-digit name, sorted after 599 and before 60 by text order. It takes a single object and
    /// returns nothing, the smallest shape in this file that still carries an argument.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate6(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate60(object p0, int p1, int p2);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate600(int p0, int p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate601(object p0, object p1, bool p2, int p3);
    [HotfixDelegate]
    public delegate UIMainContext __Gen_Hotfix_Delegate602();
    /// <summary>
    /// Returns a UnityAction&lt;bool&gt; instead of running anything itself. Invoking this delegate
    /// only produces the listener; the caller must then invoke or register that action, and a null
    /// result is possible.
    /// </summary>
    [HotfixDelegate]
    public delegate UnityEngine.Events.UnityAction<bool> __Gen_Hotfix_Delegate603(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate604(object p0, bool p1, UIMainActiveChannel p2);
    [HotfixDelegate]
    public delegate UnityEngine.UI.Button __Gen_Hotfix_Delegate605();
    [HotfixDelegate]
    public delegate float __Gen_Hotfix_Delegate606();
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate607(ToMapType p0);
    /// <summary>
    /// The GameObject array is passed by ref, so the handler can replace the caller's array
    /// variable itself, not only its elements. Callers must pass an assignable variable, not a
    /// property or expression.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate608(ref UnityEngine.GameObject[] p0, int p1, object p2, object p3, object p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate609(bool p0, object p1);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate61(object p0, int p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate610(bool p0, object p1, object p2);
    [HotfixDelegate]
    public delegate MapFishCollectData __Gen_Hotfix_Delegate611(object p0);
    [HotfixDelegate]
    public delegate FriendData[] __Gen_Hotfix_Delegate612(object p0, int p1);
    [HotfixDelegate]
    public delegate MapIslandItemShipData[] __Gen_Hotfix_Delegate613(object p0, int p1);
    [HotfixDelegate]
    public delegate MapIslandItemData __Gen_Hotfix_Delegate614(object p0, int p1);
    [HotfixDelegate]
    public delegate MapIslandItemData[] __Gen_Hotfix_Delegate615(object p0);
    [HotfixDelegate]
    public delegate MapIslandItemShipData[] __Gen_Hotfix_Delegate616(object p0);
    [HotfixDelegate]
    public delegate FriendData[] __Gen_Hotfix_Delegate617(object p0);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate618(object p0, object p1, int p2, object p3);
    /// <summary>
    /// Takes two Vector3 values by copy and returns a Vector3 array. The array length is not fixed
    /// by the signature, so callers must read its Length rather than assume a count.
    /// </summary>
    [HotfixDelegate]
    public delegate UnityEngine.Vector3[] __Gen_Hotfix_Delegate619(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2);
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate62(object p0, int p1, int p2);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate620(UnityEngine.Vector3 p0);
    [HotfixDelegate]
    public delegate SpecSceneScriptBase[] __Gen_Hotfix_Delegate621(object p0);
    [HotfixDelegate]
    public delegate UnityEngine.Transform[] __Gen_Hotfix_Delegate622(object p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<SpecSceneScriptBase> __Gen_Hotfix_Delegate623(object p0);
    [HotfixDelegate]
    public delegate MapSceneIslandShip __Gen_Hotfix_Delegate624(object p0);
    [HotfixDelegate]
    public delegate float __Gen_Hotfix_Delegate625(object p0, int p1);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate626(object p0, int p1, float p2);
    [HotfixDelegate]
    public delegate MapSceneIsland __Gen_Hotfix_Delegate627(object p0, int p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate628(object p0, ToMapType p1, int p2);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate629(object p0, ToMapType p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate63(object p0, int p1, bool p2, bool p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate630(object p0, int p1, int p2, bool p3);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate631(object p0, int p1, bool p2);
    /// <summary>
    /// RaycastHit is a struct, so the whole hit record is copied into the call. Edits the handler
    /// makes to it are not seen by the caller.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate632(object p0, UnityEngine.RaycastHit p1);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate633(object p0, int p1, int p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate634(object p0, float p1, float p2);
    [HotfixDelegate]
    public delegate MapSwipeOperator __Gen_Hotfix_Delegate635(object p0);
    [HotfixDelegate]
    public delegate UIMapShipUpgrade __Gen_Hotfix_Delegate636(object p0);
    [HotfixDelegate]
    public delegate UnityEngine.Events.UnityAction<int> __Gen_Hotfix_Delegate637(object p0);
    /// <summary>
    /// Mixes an Ease enum from DG.Tweening with a Vector2 and a bool. All three are value types, so
    /// only the two object arguments can be shared or changed by reference.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate638(object p0, object p1, bool p2, UnityEngine.Vector2 p3, DG.Tweening.Ease p4);
    /// <summary>
    /// Returns a jagged int array. Each inner array can have its own length or be null, so code
    /// walking the result must check each row separately.
    /// </summary>
    [HotfixDelegate]
    public delegate int[][] __Gen_Hotfix_Delegate639(object p0, object p1);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate64(object p0, bool p1);
    /// <summary>
    /// Eleven parameters, five of them consecutive floats. The compiler cannot catch swapped float
    /// arguments, so the order p6 through p10 must match the bound member exactly.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate640(object p0, object p1, int p2, object p3, int p4, int p5, float p6, float p7, float p8, float p9, float p10);
    [HotfixDelegate]
    public delegate UnityEngine.PolygonCollider2D[] __Gen_Hotfix_Delegate641(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate642(object p0, float p1, float p2, int p3, int p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate643(object p0, UnityEngine.Rect p1);
    /// <summary>
    /// Takes two ints and hands back two floats through out parameters. With out, the bound method
    /// must assign both before returning, and whatever the caller's variables held before is
    /// ignored.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate644(object p0, int p1, int p2, out float p3, out float p4);
    /// <summary>
    /// The mirror of 644: two floats in, two ints out. The same out rules apply, so every return
    /// path of the handler must set p3 and p4.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate645(object p0, float p1, float p2, out int p3, out int p4);
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate646(object p0, int p1, int p2, int p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate647(object p0, int p1, int p2, int p3, int p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate648(object p0, object p1, object p2, int p3, int p4);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate649(object p0, object p1, UnityEngine.Vector2 p2);
    /// <summary>
    /// Uses RedPointType nested inside PuzzleData, so the nested type must be written with its
    /// outer class name wherever this delegate is bound.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate65(object p0, PuzzleData.RedPointType p1, bool p2);
    [HotfixDelegate]
    public delegate BezierCurve __Gen_Hotfix_Delegate650(object p0);
    [HotfixDelegate]
    public delegate UIMapAerialViewIsland[] __Gen_Hotfix_Delegate651(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate652(object p0, bool p1, int p2);
    [HotfixDelegate]
    public delegate UIMapAerialViewIsland __Gen_Hotfix_Delegate653(object p0, int p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate654(object p0, object p1, object p2, UnityEngine.Vector2 p3, float p4, float p5);
    [HotfixDelegate]
    public delegate UnityEngine.Vector2 __Gen_Hotfix_Delegate655(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate656(object p0, UnityEngine.Vector2 p1, float p2);
    /// <summary>
    /// Returns a two-argument UnityAction&lt;int, bool&gt; rather than calling it. The caller
    /// receives a listener it still has to invoke or attach.
    /// </summary>
    [HotfixDelegate]
    public delegate UnityEngine.Events.UnityAction<int, bool> __Gen_Hotfix_Delegate657(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate658(object p0, UnityEngine.Vector3 p1, int p2, bool p3);
    [HotfixDelegate]
    public delegate UnityEngine.Events.UnityAction<UIMapShipUpgradeItem> __Gen_Hotfix_Delegate659(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate66(object p0, int p1, object p2);
    [HotfixDelegate]
    public delegate UIMapShipUpgradeItemStatus __Gen_Hotfix_Delegate660(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate661(object p0, UIMapShipUpgradeItemStatus p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate662(object p0, CameraStatus p1, object p2);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate663(object p0, CameraStatus p1, object p2);
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate664(object p0, ToMapType p1);
    [HotfixDelegate]
    public delegate UIMapMain __Gen_Hotfix_Delegate665(object p0);
    [HotfixDelegate]
    public delegate MapWorld __Gen_Hotfix_Delegate666(object p0);
    /// <summary>
    /// Returns an AssetBundle chosen by an int argument. Null is a legal result for a reference
    /// return, so callers should check it before use.
    /// </summary>
    [HotfixDelegate]
    public delegate UnityEngine.AssetBundle __Gen_Hotfix_Delegate667(object p0, int p1);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate668(object p0, int p1, bool p2, int p3, int p4);
    [HotfixDelegate]
    public delegate UIMenu __Gen_Hotfix_Delegate669();
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate67(object p0, int p1, bool p2);
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate670(object p0, bool p1, bool p2, bool p3);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<SubMessageData> __Gen_Hotfix_Delegate671(object p0, bool p1);
    [HotfixDelegate]
    public delegate FriendSendEnergyMgr __Gen_Hotfix_Delegate672();
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<FriendSendEnergyData> __Gen_Hotfix_Delegate673(object p0);
    [HotfixDelegate]
    public delegate FriendSendEnergyData __Gen_Hotfix_Delegate674(object p0, int p1);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<FriendSendEnergyData> __Gen_Hotfix_Delegate675(object p0, object p1);
    [HotfixDelegate]
    public delegate MyChatMgr __Gen_Hotfix_Delegate676();
    [HotfixDelegate]
    public delegate YIMEngine.ServerZone __Gen_Hotfix_Delegate677(object p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<PersonalChatRecord> __Gen_Hotfix_Delegate678(object p0);
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate679(object p0, MyChatMgr.RoomType p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate68(object p0, int p1, bool p2);
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate680(object p0, MyChatMgr.RoomType p1);
    [HotfixDelegate]
    public delegate GlobalChatMsg __Gen_Hotfix_Delegate681(object p0);
    [HotfixDelegate]
    public delegate GlobalChatMsg __Gen_Hotfix_Delegate682(object p0, MyChatMgr.RoomType p1, int p2);
    [HotfixDelegate]
    public delegate PersonalChatRecord __Gen_Hotfix_Delegate683(object p0, int p1);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<ChatMsg> __Gen_Hotfix_Delegate684(object p0, int p1);
    [HotfixDelegate]
    public delegate ChatMsg __Gen_Hotfix_Delegate685(object p0, int p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate686(object p0, MyChatMgr.RoomType p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate687(object p0, MyChatMgr.RoomType p1, object p2);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate688(object p0, MyChatMgr.RoomType p1);
    /// <summary>
    /// Carries a ulong, an unsigned 64-bit value. Values above long.MaxValue fit here but would not
    /// fit a long, so this parameter must not be narrowed to a signed type.
    /// </summary>
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate689(object p0, MyChatMgr.RoomType p1, object p2, ulong p3);
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate69(object p0, int p1, int p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate690(object p0, object p1, MyChatMgr.RoomType p2, object p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate691(object p0, YIMEngine.ErrorCode p1, object p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate692(object p0, ulong p1, YIMEngine.ErrorCode p2);
    /// <summary>
    /// Looks up a ChatMsg by a ulong and an object. ChatMsg is a reference type, so null is a
    /// possible result and callers should allow for it.
    /// </summary>
    [HotfixDelegate]
    public delegate ChatMsg __Gen_Hotfix_Delegate693(object p0, ulong p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate694(object p0, ulong p1, YIMEngine.ErrorCode p2, object p3, object p4, int p5);
    /// <summary>
    /// Eight parameters mixing ErrorCode, ulong, two ints and four objects. The argument order is
    /// positional only, so each call site must follow this order exactly.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate695(object p0, YIMEngine.ErrorCode p1, ulong p2, object p3, int p4, int p5, object p6, object p7);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate696(object p0, YIMEngine.ErrorCode p1, object p2, int p3, object p4);
    /// <summary>
    /// Returns a string and also lets the handler read and set the caller's bool through ref, so
    /// one call can yield two results. The caller must pass an assignable variable.
    /// </summary>
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate697(object p0, ref bool p1);
    [HotfixDelegate]
    public delegate UIMyFriends.showType __Gen_Hotfix_Delegate698(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate699(object p0, UIMyFriends.showType p1);
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate7(object p0);
    [HotfixDelegate]
    public delegate UnityEngine.RectTransform __Gen_Hotfix_Delegate70(object p0);
    /// <summary>
    /// Starts with the showType enum instead of an object, so it matches members whose first
    /// parameter is that enum. Like the other IEnumerator delegates, it does nothing until
    /// enumerated.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate700(UIMyFriends.showType p0, bool p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate701(object p0, UIMyFriends.showType p1, bool p2);
    [HotfixDelegate]
    public delegate UnityEngine.AnimationCurve __Gen_Hotfix_Delegate702(object p0, PopupType p1);
    [HotfixDelegate]
    public delegate UnityEngine.AnimationCurve __Gen_Hotfix_Delegate703(object p0, object p1);
    [HotfixDelegate]
    public delegate UnityEngine.AnimationCurve __Gen_Hotfix_Delegate704(PopupType p0);
    [HotfixDelegate]
    public delegate UnityEngine.AnimationCurve __Gen_Hotfix_Delegate705(object p0);
    [HotfixDelegate]
    public delegate UnityEngine.CanvasGroup __Gen_Hotfix_Delegate706(object p0);
    [HotfixDelegate]
    public delegate PopupDestroyer __Gen_Hotfix_Delegate707();
    [HotfixDelegate]
    public delegate System.Collections.Hashtable __Gen_Hotfix_Delegate708(object p0);
    [HotfixDelegate]
    public delegate EventTriggerListener __Gen_Hotfix_Delegate709(object p0);
    [HotfixDelegate]
    public delegate UnityEngine.Transform __Gen_Hotfix_Delegate71(object p0, int p1);
    [HotfixDelegate]
    public delegate RatingController __Gen_Hotfix_Delegate710();
    [HotfixDelegate]
    public delegate NotificationContext __Gen_Hotfix_Delegate711();
    [HotfixDelegate]
    public delegate SevenDaysStarData __Gen_Hotfix_Delegate712();
    [HotfixDelegate]
    public delegate DataCDTime __Gen_Hotfix_Delegate713(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate714(object p0, object p1, object p2, object p3, int p4);
    [HotfixDelegate]
    public delegate UnityEngine.WWWForm __Gen_Hotfix_Delegate715(object p0, object p1, object p2);
    [HotfixDelegate]
    public delegate PaymentData __Gen_Hotfix_Delegate716();
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<ShopListItem> __Gen_Hotfix_Delegate717(object p0, object p1);
    /// <summary>
    /// Returns a Dictionary whose values are lists. An empty dictionary, a missing key and a null
    /// list are different cases, and callers have to tell them apart.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<ShopListItem>> __Gen_Hotfix_Delegate718(object p0, object p1);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<ShopListItem> __Gen_Hotfix_Delegate719(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate72(object p0, FriendType p1);
    [HotfixDelegate]
    public delegate ShopListItem __Gen_Hotfix_Delegate720();
    [HotfixDelegate]
    public delegate ShopListItem __Gen_Hotfix_Delegate721(object p0);
    [HotfixDelegate]
    public delegate ShopListItem[] __Gen_Hotfix_Delegate722(object p0);
    /// <summary>
    /// Takes a single long and returns one ShopListItem, with no object first. It differs from 725
    /// only in the key type, so an int argument has to be widened to long to match.
    /// </summary>
    [HotfixDelegate]
    public delegate ShopListItem __Gen_Hotfix_Delegate723(long p0);
    /// <summary>
    /// Two longs at the ends with two objects between them. Neither long can be confused with an
    /// object argument at compile time, but the two longs can be swapped without any error.
    /// </summary>
    [HotfixDelegate]
    public delegate ShopListItem __Gen_Hotfix_Delegate724(long p0, object p1, object p2, long p3);
    /// <summary>
    /// The int-keyed counterpart of 723. Because parameter types are part of the signature, a
    /// member taking int needs this delegate and cannot use the long one.
    /// </summary>
    [HotfixDelegate]
    public delegate ShopListItem __Gen_Hotfix_Delegate725(int p0);
    [HotfixDelegate]
    public delegate HTTPOperation __Gen_Hotfix_Delegate726(object p0, object p1, object p2, int p3);
    [HotfixDelegate]
    public delegate UnityEngine.WWWForm __Gen_Hotfix_Delegate727(object p0, int p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate728(int p0, object p1, object p2);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate729(int p0, object p1, object p2, object p3, int p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate73(object p0, int p1, object p2, bool p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate730(ShopType p0, object p1, object p2, object p3, long p4);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate731(ShopType p0, object p1, object p2, object p3, long p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate732(UnityEngine.Vector3 p0, object p1);
    [HotfixDelegate]
    public delegate TabGroup __Gen_Hotfix_Delegate733(object p0);
    [HotfixDelegate]
    public delegate VIPMgr __Gen_Hotfix_Delegate734();
    /// <summary>
    /// Uses VIPMgr.Source, a type nested in VIPMgr, plus a float. Nothing is returned, so any
    /// result of the bound member has to go through shared state.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate735(VIPMgr.Source p0, float p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate736(object p0, object p1, object p2, object p3, object p4, object p5);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate737(object p0, WinID p1, object p2, object p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate738(object p0, WinID p1, object p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate739(object p0, WinID p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate74(object p0, int p1, object p2, object p3, object p4);
    [HotfixDelegate]
    public delegate UIWin __Gen_Hotfix_Delegate740(object p0, WinID p1);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate741(object p0, WinID p1);
    [HotfixDelegate]
    public delegate UnionHandleType __Gen_Hotfix_Delegate742(object p0);
    [HotfixDelegate]
    public delegate HandleSourceType __Gen_Hotfix_Delegate743(object p0);
    [HotfixDelegate]
    public delegate UnionHandleProxy __Gen_Hotfix_Delegate744();
    [HotfixDelegate]
    public delegate UnionHandleBase __Gen_Hotfix_Delegate745(object p0, UnionHandleType p1, object p2);
    [HotfixDelegate]
    public delegate UnionHandleBase __Gen_Hotfix_Delegate746(object p0, object p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate747(object p0, UnionHandleType p1, object p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate748(object p0, UnityEngine.Color p1);
    [HotfixDelegate]
    public delegate UnionMemberType __Gen_Hotfix_Delegate749(object p0);
    [HotfixDelegate]
    public delegate DailySignModel __Gen_Hotfix_Delegate75();
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate750(object p0, UnionMemberType p1);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate751(object p0, UnionMemberType p1);
    [HotfixDelegate]
    public delegate PositionProxy __Gen_Hotfix_Delegate752();
    [HotfixDelegate]
    public delegate PositionBase __Gen_Hotfix_Delegate753(object p0, UnionMemberType p1);
    [HotfixDelegate]
    public delegate UnionInfoData __Gen_Hotfix_Delegate754(object p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<UnionInfoData> __Gen_Hotfix_Delegate755(object p0, object p1);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<UnionMemberData> __Gen_Hotfix_Delegate756(object p0, object p1, bool p2);
    [HotfixDelegate]
    public delegate HandleInfoBase __Gen_Hotfix_Delegate757(object p0);
    [HotfixDelegate]
    public delegate UnionApproveType __Gen_Hotfix_Delegate758(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate759(object p0, UnionApproveType p1);
    [HotfixDelegate]
    public delegate SignRewardData __Gen_Hotfix_Delegate76(object p0);
    [HotfixDelegate]
    public delegate UnionMemberData __Gen_Hotfix_Delegate760(object p0, int p1);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<UnionMemberData> __Gen_Hotfix_Delegate761(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate762(object p0, UnionLogType p1, object p2);
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate763(object p0, UnionLogType p1, object p2);
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate764(object p0, UnionLogType p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate765(object p0, LookIslandType p1, object p2);
    [HotfixDelegate]
    public delegate UnionManager __Gen_Hotfix_Delegate766();
    [HotfixDelegate]
    public delegate PositionBase __Gen_Hotfix_Delegate767(object p0);
    /// <summary>
    /// Returns a DateTime, a struct, so the caller gets a copy and changing it leaves the source
    /// value alone.
    /// </summary>
    [HotfixDelegate]
    public delegate System.DateTime __Gen_Hotfix_Delegate768(object p0);
    /// <summary>
    /// The matching setter shape for 768: it takes an object and a DateTime copy and returns
    /// nothing.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate769(object p0, System.DateTime p1);
    [HotfixDelegate]
    public delegate SignRewardData __Gen_Hotfix_Delegate77(object p0, int p1);
    [HotfixDelegate]
    public delegate UnionApplyType __Gen_Hotfix_Delegate770(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate771(object p0, UnionApplyType p1);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate772(object p0, UnionApplyType p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate773(object p0, UnionRedType p1, bool p2);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate774(object p0, UnionRedType p1);
    /// <summary>
    /// Begins with a bool, not an object, so it matches members whose first parameter is a bool.
    /// The int between the two objects fixes their positions, and they cannot be swapped.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate775(bool p0, object p1, int p2, object p3);
    /// <summary>
    /// Two ints followed by one object, with no leading object. The ints are copied values, so the
    /// handler cannot change the caller's copies.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate776(int p0, int p1, object p2);
    [HotfixDelegate]
    public delegate UnionGameTask __Gen_Hotfix_Delegate777(object p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<UnionTaskInfoData> __Gen_Hotfix_Delegate778(object p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<HelpRewardData> __Gen_Hotfix_Delegate779(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate78(object p0, object p1, long p2, object p3);
    [HotfixDelegate]
    public delegate UnionFoodRewrad __Gen_Hotfix_Delegate780(object p0);
    /// <summary>
    /// The last declaration: a parameterless delegate that returns a UnionUIManager. Like 576 it
    /// takes no arguments, so it fits only members with no inputs.
    /// </summary>
    [HotfixDelegate]
    public delegate UnionUIManager __Gen_Hotfix_Delegate781();
}
