/*
 * After the base guide runs, points the finger at skill option 4 with a voice clip and then
 * reports the guide. It exits without reporting if pet 4 is missing, cannot use its skill, or has
 * no selector option.
 */
using UnityEngine;
using System.Collections;

public class UseOctopusGuide : GuideBase
{
	public UseOctopusGuide() : base(GuideID.Usectopus)
	{

	}

    protected override IEnumerator MainGuide()
    {
        yield return base.MainGuide();

        PetData pet = Pet.GetData(4);
        if(pet == null || pet.canUseSkill == false)
        {
            Exit();
            yield break;
        }

        Transform opt = UISkillSelector.GetOptionByID(4);

        if(opt == null)
        {
            Exit();
            yield break;
        }

        // The finger targets the option's first child, scaled by 1.2.
        opt = opt.GetChild(0);
        GuideMgr.Instance.SetTarget("PetOctopus", opt, Vector2.one * 1.2f);

        yield return ShowFingerOutMask("PetOctopus", "PetGuide_EnergyEnough4Octopus.mp3");

        GuideMgr.Instance.ReportGuide(_type);
    }
}
