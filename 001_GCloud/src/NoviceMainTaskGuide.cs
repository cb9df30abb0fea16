/*
 * Runs the novice main-task tutorial as a coroutine. It waits until guides may start, locks the
 * camera, and waits for the task activity button. It then points at that button, at the reward
 * button inside the task center and at the close button. Sub-steps 1 to 3 of step 20 are sent to
 * the server along the way, and 0 is sent at the end. Finally it unlocks the camera, re-enables
 * the wheel button, reports this guide and activates the room chat guide.
 */
using UnityEngine;
using System.Collections;

public class NoviceMainTaskGuide : GuideBase
{
	public NoviceMainTaskGuide() : base(GuideID.NoviceMainTask)
	{
	}

    protected override IEnumerator MainGuide()
    {
        yield return Guide();
    }

    IEnumerator Guide()
    {
        GuideMgr.Instance.WheelButtonEnabled = false;
        yield return WaitForCanAtiveGuide();

        Global.camera.locked = true;

        // Polls once per frame, since the task button may not exist yet and it is dereferenced
        // below.
        while (ActivityCenter.mInstance.GetActButton("task") == null)
        {
            yield return null;
        }

        yield return ShowDialogListOnMask(new int[] { 41 });

        GuideMgr.Instance.WheelButtonEnabled = false;
        Transform obj = ActivityCenter.mInstance.GetActButton("task");
        Transform att = obj.FindChild("AttachingPoint");
        GuideMgr.Instance.SetTarget("TaskButton", att, Vector2.one * 1.2f);
        yield return WaitForFingerTargetRegister("TaskButton");

        yield return ShowFingerWithMask("TaskButton");

        GuideServerNew.StepNoviceMainTaskChanged(20, 1);

        yield return WaitForWinOpen(WinID.UITaskCenter);

        yield return WaitForTime(0.5f);

        yield return WaitForFingerTargetRegister("MainTaskRewardBtn");

        GuideServerNew.StepNoviceMainTaskChanged(20, 2);

        yield return ShowFinger("MainTaskRewardBtn","MainTaskInfo", "NoviceGuide_19.mp3",14);//黏糕指引手指

        // The close button is pointed at only after the reward-finished event has been raised.
        yield return WaitForGuideEventTrue(GuideEvent.MainTaskRewadFinish);

        GuideServerNew.StepNoviceMainTaskChanged(20, 3);

        yield return ShowFingerWithMask("TaskCenterCloseBtn");//嘟噜指引手指

        GuideServerNew.StepNoviceMainTaskChanged(20, 0);
        Global.camera.locked = false;
        GuideMgr.Instance.WheelButtonEnabled = true;
        GuideMgr.Instance.ReportGuide(GuideID.NoviceMainTask);
        GuideMgr.Instance.ActiveGuide(GuideID.RoomChat);
    }
}
