/*
 * Union guide step that points at the family activity button with a masked finger prompt. The
 * camera is locked and the wheel button disabled only while the prompt runs, then both are
 * restored and the unLock main mission is recorded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnionGuide : GuideBase
{
    public UnionGuide() : base(GuideID.Union)
    {
    }

    protected override IEnumerator MainGuide()
    {
        yield return ShowInfo();
    }

    IEnumerator ShowInfo()
    {
        var target = ActivityCenter.mInstance.GetActButton("family");
        GuideMgr.Instance.SetTarget("UnionButton", target, new Vector2(1.5f, 1f), Vector3.zero);
        Global.camera.locked = true;
        GuideMgr.Instance.WheelButtonEnabled = false;
        yield return ShowFingerWithMask("UnionButton", string.Empty);
        Global.camera.locked = false;
        GuideMgr.Instance.WheelButtonEnabled = true;
        DailyTaskModule.RecordMainMission("unLock", 1, "family");
    }
}
