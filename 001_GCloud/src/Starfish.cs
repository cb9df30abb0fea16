/*
 * Sets the pet's display pose in Awake. UseSkill pops the model up at the given position, then
 * goes through the repair list in order, playing the skill motion and an effect on each building
 * before applying its repair. Finally it shrinks and removes itself.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Starfish pet that repairs the buildings of an island, one after another, after an attack.
/// </summary>
public class Starfish : PetModel
{
    private Vector3 modelPos;

    protected override void Awake()
    {
        base.Awake();
        id = PetID.starFish;
        imgPos = new Vector3(-1.5f, 0.2f, 1.4f);
        imgAngles = Vector3.up * 300f;
        imgScale = 1.2f;
        detailScale = 1.3f;
    }

    /// <summary>
    /// ht holds "modelPos" (where it appears), "repairList" and "island" (the island repaired).
    /// </summary>
    public override IEnumerator UseSkill(Hashtable ht = null)
    {
        // This must be set before ShowTime, which places the model at modelPos.
        modelPos = (Vector3)ht["modelPos"];
        var repairs = (List<StarFishRepair>)ht["repairList"];
        var island = (Island)ht["island"];
        yield return ShowTime();
        foreach (var repair in repairs)
        {
            PlaySkillMotion();
            GameObject effect = Instantiate(Pet.GetEffect(PetID.starFish));
            effect.transform.SetParent(island.transform, false);
            // The effect is local to the island, so it lands on the building slot that the repair
            // targets.
            effect.transform.localPosition = Island.GetBuildConfig(island.data.islandId, repair.index);
            Destroy(effect, 2f);
            // The hp change comes half a second after the effect, and each building takes 1.5 s,
            // so three repairs take 4.5 s.
            yield return new WaitForSeconds(0.5f);
            repair.Start(island);
            yield return new WaitForSeconds(1f);
        }
        transform.DOScale(0f, 0.3f);
        yield return new WaitForSeconds(0.3f);
        Destroy(gameObject);
    }

    public override IEnumerator ShowTime()
    {
        transform.position = modelPos;
        transform.localScale = Vector3.zero;
        AudioPlayer.Play("PetStarFishAppear.mp3");
        yield return transform.DOScale(1f, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
    }
}
