/*
 * Shows two union task dialogs on a mask, half a second apart, while Global.locked is set, then
 * clears the lock and reports the guide.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class UnionTaskGuide : GuideBase
{
	public UnionTaskGuide() : base(GuideID.UnionTask)
	{
        
	}

    protected override IEnumerator MainGuide()
    {
        yield return ShowInfo();
    }

    IEnumerator ShowInfo()
    {
        Global.locked = true;

        yield return ShowDialogListOnMask(20);

        yield return WaitForTime(0.5f);

        yield return ShowDialogListOnMask(21);

        Global.locked = false;
        GuideMgr.Instance.ReportGuide(_type);
    }
}
