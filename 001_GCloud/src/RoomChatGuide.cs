/*
 * Walks through four room chat areas in order, masking each one and showing its dialog list (49,
 * 50, 51, then 52). The wheel button stays disabled throughout and is re-enabled only after the
 * last mask is hidden.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class RoomChatGuide : GuideBase
{
	public RoomChatGuide() : base(GuideID.RoomChat)
	{
	}

    protected override IEnumerator MainGuide()
    {
        yield return WaitForCanAtiveGuide();

        GuideMgr.Instance.WheelButtonEnabled = false;

        ShowMask("RoomChatAll");

        yield return ShowDialogList(49);

        GuideMgr.Instance.WheelButtonEnabled = false;

        // The previous area's mask is hidden before the next one is shown.
        HideMask();
        ShowMask("RoomChatList");

        yield return ShowDialogList(50);

        GuideMgr.Instance.WheelButtonEnabled = false;

        HideMask();
        ShowMask("RoomChatChange");

        yield return ShowDialogList(51);

        GuideMgr.Instance.WheelButtonEnabled = false;

        HideMask();
        ShowMask("RoomChatChat");

        yield return ShowDialogList(52);

        GuideMgr.Instance.WheelButtonEnabled = false;

        HideMask();

        GuideMgr.Instance.WheelButtonEnabled = true;
    }
}
