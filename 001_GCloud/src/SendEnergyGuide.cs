/*
 * Guides sending energy once the wheel has finished playing. It points at the main menu button and
 * then the friend button. It then masks the send energy widget and points at its button. Dialog 27
 * is used when the player has a friend outside the union type, otherwise 26.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class SendEnergyGuide : GuideBase
{
	public SendEnergyGuide() : base(GuideID.SendEnergy)
	{
        
	}

    protected override IEnumerator MainGuide()
    {
        yield return Guide();
    }

    IEnumerator Guide()
    {
        yield return WaitForCanAtiveGuide();

        yield return WaitForWheelPlayFinish();
        yield return ShowFingerWithMask("MainMenuBtn", null, 24);

        // The guide is reported right after the first tap, before the menu has even opened.
        GuideMgr.Instance.ReportGuide(GuideID.SendEnergy);

        yield return WaitForGuideEvent(GuideEvent.MainMenuShow);

        yield return ShowFingerWithMask("MainMenuFriendBtn", null, 25);

        // Both targets must be registered before the top mask and finger use them.
        yield return WaitForFingerTargetRegister("SendEnergyBtn");

        yield return WaitForFingerTargetRegister("SendEnergyWiget");

        if (MonoSingleton<FriendMgr>.Instance.HasAnyFriendExcept(FriendType.union))
        {
            ShowTopMask("SendEnergyWiget");
            yield return ShowFingerWithMask("SendEnergyBtn", null, 27);
        }
        else
        {
            ShowTopMask("SendEnergyWiget");
            yield return ShowFingerWithMask("SendEnergyBtn", null, 26);
        }

        HideTopMask();
    }
}
