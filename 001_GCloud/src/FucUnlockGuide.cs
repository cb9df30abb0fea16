/*
 * A guide coroutine waits until guides may run and the activity center is initialized. It then
 * pauses 0.2 seconds and points a masked finger at the "unlock" activity button, scaled to 1.2.
 */
using System.Collections;
using UnityEngine;

public class FucUnlockGuide : GuideBase {
    public FucUnlockGuide() : base(GuideID.FucUnlock) {
    }

    protected override IEnumerator MainGuide() {
        yield return Guide();
    }

    private IEnumerator Guide() {
        yield return WaitForCanAtiveGuide();
        while (!ActivityCenter.mInstance.isInitialized) yield return null;
        yield return WaitForTime(0.2f);
        var trs = ActivityCenter.mInstance.GetActButton("unlock");
        GuideMgr.Instance.SetTarget("ActivityUnlockBtn", trs, Vector2.one * 1.2f);
        // The camera and the wheel button stay disabled only while the finger prompt runs, and are
        // restored once it finishes.
        Global.camera.locked = true;
        GuideMgr.Instance.WheelButtonEnabled = false;
        yield return ShowFingerWithMask("ActivityUnlockBtn", string.Empty, 0);
        Global.camera.locked = false;
        GuideMgr.Instance.WheelButtonEnabled = true;
    }
}
