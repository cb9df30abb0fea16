/*
 * Runs the attack-friend guide step. It listens for the "AttackSelect" event so that an attack
 * selection ends the guide, and Exit removes that listener before the base cleanup. If pet 6 can
 * use its skill, the guide locks global input and reports itself. It then waits for the skill
 * selector to appear and points a masked finger at option 6. It finishes when the selector reports
 * that the shark skill is in use.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using XLua;

public class AttackFriendsGuide : GuideBase {
    public AttackFriendsGuide() : base(GuideID.AttackFriend) { }

    [LuaHotfix]
    protected override IEnumerator MainGuide() {
        EventCenter.AddListener("AttackSelect", OnClose);

        yield return Guide();
    }

    [LuaHotfix]
    public override void Exit() {
        EventCenter.RemoveListener("AttackSelect", OnClose);
        base.Exit();
    }

    [LuaHotfix]
    void Awake() {
        EventCenter.AddListener("AttackSelect", OnClose);
    }

    [LuaHotfix]
    void OnClose(object obj) {
        Exit();
    }

    [LuaHotfix]
    IEnumerator Guide() {
        // When pet 6 cannot use its skill, the guide exits at once, before input is locked or the
        // guide is reported.
        if (!Pet.GetData(6).canUseSkill) {
            Exit();
            yield break;
        }

        Global.locked = true;
        GuideMgr.Instance.ReportGuide(GuideID.AttackFriend);

        yield return WaitForTime(0.5f);

        yield return WaitForUISkillActive();

        yield return WaitForTime(0.5f);

        // Input is unlocked before the option lookup, so an early break on a null option leaves
        // input unlocked.
        Global.locked = false;

        Transform target = UISkillSelector.GetOptionByID(6);
        if (target == null) {
            yield break;
        }

        // The finger aims at the option's first child, and the `as` cast gives null if that child
        // is not a RectTransform.
        target = target.GetChild(0);
        GuideMgr.Instance.SetTarget("SelectSharkSkill", target as RectTransform);
        yield return ShowFingerWithMask("SelectSharkSkill");

        // The coroutine stays alive until the selector flags the shark skill, polling once per
        // frame.
        while (!UISkillSelector.isUsingShark) {
            yield return 0;
        }
    }

    [LuaHotfix]
    IEnumerator WaitForUISkillActive() {
        while (!UISkillSelector.active) {
            yield return 0;
        }
    }
}
