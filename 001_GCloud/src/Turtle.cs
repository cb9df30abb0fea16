using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Turtle pet that guards an attacked island: it rises from the sea in front of the island and
/// takes the shell on its shell.
/// </summary>
public class Turtle : PetModel
{
    /// <summary>
    /// Where the shell hits the turtle, in the attacked island's space.
    /// </summary>
    public static readonly Vector3 attckPosition = new Vector3(0f, 1.2f, -4f);

    protected override void Awake()
    {
        base.Awake();
        id = PetID.turtle;
        imgPos = new Vector3(-1.5f, 0.2f, 1.4f);
        imgAngles = Vector3.up * 300f;
        imgScale = 1.2f;
        detailScale = 1.3f;
    }

    /// <summary>
    /// ht may hold "delay", the seconds to wait before rising.
    /// </summary>
    public override IEnumerator UseSkill(Hashtable ht = null)
    {
        float delay = ht != null && ht.ContainsKey("delay") ? (float)ht["delay"] : 0f;
        yield return new WaitForSeconds(delay);
        yield return ShowTime();
        yield return new WaitForSeconds(2f);
        transform.DOMoveY(Global.seaPlaneY - 2f, 0.5f);
        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
    }

    public override IEnumerator ShowTime()
    {
        Transform island = Global.attackIsland.transform;
        transform.SetParent(island, false);
        Vector3 target = island.TransformPoint(attckPosition);
        transform.position = new Vector3(target.x, Global.seaPlaneY - 2f, target.z);
        transform.rotation = island.rotation;
        AudioPlayer.Play("WaterSplash.mp3");
        AudioPlayer.Play("PetTurtleSkill.mp3");
        PlaySkillMotion();
        yield return transform.DOMove(target, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
    }
}
