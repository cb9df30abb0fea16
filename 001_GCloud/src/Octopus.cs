/*
 * Runs the octopus pet's skill. UseSkill sends the skill request and waits for OnUseSkillResult to
 * report back. On failure it reopens the skill selector and destroys itself. On success it runs
 * ShowTime, which rises the octopus out of the sea onto the island chosen by the server while it
 * faces the camera. MoveAndScaleWithStealCamera is a separate entry point that shrinks the
 * octopus, pulls it toward the camera and later respawns the splash effect. islandIndex carries
 * the server's choice from the result handler to ShowTime and the final button shake.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class Octopus : PetModel
{
    private Vector3 finalRotation;
    private int islandIndex;
    private Transform _trans;
    private Transform _effect;

    protected override void Awake()
    {
        base.Awake();
        _trans = transform;
        id = PetID.octopus;
        imgPos = new Vector3(-1.58f, 0.37f, 1.32f);
        imgAngles = new Vector3(11.30743f, 307.9269f, 359.5056f);
        imgScale = 2.093426f;
        detailScale = 1.999308f;
    }

    public override IEnumerator PlayUIDetailShowMotion()
    {
        PlayUIDetailShowMotion(new Vector3(3.09f, 0.73f, -9.4f), imgPos, 0.427177f, detailScale, 1);
        yield return new WaitForSeconds(1);
    }

    public override IEnumerator UseSkill(Hashtable ht = null)
    {
        _trans.localScale = Vector3.one * 2;
        // Input stays locked for the whole request and show, and both exit paths below release it.
        Global.locked = true;
        InitAndListenSkillRequest();
        Pet.UseSkill(PetID.octopus);
        // Polls once per frame until the reply to Pet.UseSkill sets isUseRequestBack.
        while (!isUseRequestBack)
        {
            yield return null;
        }
        if (!useSkillSucc)
        {
            Global.locked = false;
            CoroutineProxy.Start(UISkillSelector.Show());
            Destroy(gameObject);
            yield break;
        }
        PlaySkillMotion();
        yield return ShowTime();
        StealSelect.ShakeBtn(islandIndex);
        Global.locked = false;
    }

    public override IEnumerator ShowTime()
    {
        var voice = new AudioParms("PetOctopusSkill1.mp3");
        AudioPlayer.Instance.Play(voice, null);

        // islandIndex comes from OnUseSkillResult, so the request must have succeeded before this
        // runs.
        Transform seaAnchor = Global.stealController.islands[islandIndex].transform;
        Transform cam = Global.camera.transform;
        // Passing true keeps the current world position while re-parenting under the island.
        _trans.SetParent(seaAnchor, true);
        Vector3 spawnPos = new Vector3(0, Global.seaPlaneY, -25);
        Vector3 targetPos = seaAnchor.position + Vector3.up * 3;
        _trans.eulerAngles = Vector3.zero;

        _effect = Instantiate(Pet.GetEffect(PetID.octopus)).transform;
        _effect.SetParent(Global.stealController.transform);
        _effect.position = spawnPos;

        AudioPlayer.Play("WaterSplash.mp3");
        var time = 1f;
        var dt = 0f;
        while (dt < time)
        {
            _trans.position = Vector3.Lerp(spawnPos, targetPos, dt / time);
            _trans.LookAt(cam);
            // Keeps only the yaw from LookAt, so the octopus turns toward the camera without
            // tilting.
            _trans.eulerAngles = new Vector3(0, _trans.eulerAngles.y, 0);
            dt += Time.deltaTime;
            yield return null;
        }

        // Snaps to the end point, since the loop stops once dt passes 1 and the last lerp fraction
        // is below 1.
        _trans.position = targetPos;
        yield return new WaitForSeconds(1.067f);
    }

    protected override void OnUseSkillResult(object obj)
    {
        base.OnUseSkillResult(obj);
        if (!useSkillSucc)
            return;
        var ht = obj as Hashtable;
        // Expects the result table to hold a boxed int under "index"; any other type makes the
        // cast throw.
        islandIndex = (int)ht["index"];
    }

    public void MoveAndScaleWithStealCamera()
    {
        _trans.DOScale(1.24f, 0.3f).SetDelay(0.5f);
        StartCoroutine(LookAtCameraAndMove());
    }

    IEnumerator LookAtCameraAndMove()
    {
        _effect.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        var targetPos = _trans.position;
        float time = 0.5f;
        var dt = time;
        var cam = Global.camera.transform;
        // dt counts down from 0.5, so the fraction (1 - dt/time) grows from 0 to 1. At dt 0.25 the
        // offset is 1.5 × (camera direction + 0.8 down).
        while ((dt -= Time.deltaTime) >= 0)
        {
            _trans.LookAt(cam);
            _trans.eulerAngles = new Vector3(0, _trans.eulerAngles.y, 0);
            _trans.position = targetPos + (Vector3.Normalize(cam.position - targetPos) + Vector3.down * 0.8f) * (1 - dt / time) * 3;
            yield return null;
        }
        _trans.position = targetPos + (Vector3.Normalize(cam.position - targetPos) + Vector3.down * 0.8f) * 3;
        targetPos = _trans.position;
        yield return new WaitForSeconds(4);
        // The splash is placed on the sea plane, 7 units behind the direction the octopus faces.
        targetPos.y = Global.seaPlaneY;
        targetPos -= _trans.forward * 7;
        _effect.position = targetPos;
        _effect.gameObject.SetActive(true);
        AudioPlayer.Play("WaterSplash.mp3");
    }

    void OnDestroy()
    {
        // The 1.5 s delay lets the effect outlive the pet briefly.
        if (_effect != null)
            Destroy(_effect.gameObject, 1.5f);
    }
}
