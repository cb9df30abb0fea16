/*
 * Drives an electric-eel pet: fixed placement values on wake, a one-shot attack in UseSkill, a
 * staged show in ShowTime and a UI detail pose. UseSkill sends a camera follower and an attack
 * marker from the head to a target, spawns a hit effect there and schedules the eel's destruction.
 * Both sequences reuse one lazily created splash that OnDestroy removes a second later.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class ElectricEel : PetModel
{
    [SerializeField]
    private GameObject elec;

    [SerializeField]
    private Transform head;
    public Transform camFollower;

    [SerializeField]
    private GameObject attackEffectOnBody;
	[SerializeField]
    private GameObject attackTar;
    [SerializeField]
    private Animator animAttackLight;

    private GameObject splash;

    protected override void Awake()
    {
        base.Awake();

        id = 2;

        imgPos = new Vector3(-0.64f, 0.31f, -0.15f);
        imgAngles = Vector3.up * 319.6645f;
        imgScale = 0.04698613f;

        detailScale = 0.04994361f;
    }



    void OnEnable()
    {
        elec.SetActive(false);

        // Passing null only parks the follower and marker at the head and disables them; no effect
        // is destroyed.
        HideAttackEffect(null);

        attackTar.SetActive(false);

        attackEffectOnBody.SetActive(false);
        animAttackLight.enabled = false;
    }

    void OnDestroy()
    {
        if (splash != null)
        {
            // The splash is instantiated without a parent, so it would outlive the eel unless
            // destroyed here, one second later.
            Destroy(splash, 1f);
        }
    }

    /// <summary>
    /// ht must hold a Vector3 under "pos"; it is unboxed at each use, so a null table or missing
    /// key throws at the first cast.
    /// </summary>
    public override IEnumerator UseSkill(Hashtable ht = null)
    {
        PlaySpecialMotion();
        yield return new WaitForSeconds(0.45f);

        /// 镜头摇晃的
        camFollower.position = head.position;
        camFollower.gameObject.SetActive(true);
        camFollower.DOMove((Vector3)ht["pos"], 0.8f);

        attackTar.transform.position = head.position;
        attackTar.SetActive(true);
        attackTar.transform.DOMove((Vector3)ht["pos"], 0.1f);
        AudioPlayer.Play("PetEelBomb.mp3");
        yield return new WaitForSeconds(0.1f);

        GameObject light = Instantiate(Pet.GetEffect(2));
        light.transform.position = (Vector3)ht["pos"];
        // Timed from here, the remaining waits total 0.95 + 1.8 + 1.4 = 4.15 s, so the last splash
        // is placed 0.2 s before the eel is destroyed.
        Destroy(gameObject, 4.35f);

        yield return new WaitForSeconds(0.95f);

        HideAttackEffect(light);

        yield return new WaitForSeconds(1.8f);
        AudioPlayer.Play("PetEelSkill2.mp3");

        yield return new WaitForSeconds(1.4f);
        yield return SetSplashPos();

    }

    void HideAttackEffect(GameObject light)
    {
        camFollower.position = head.position;
        camFollower.gameObject.SetActive(false);

        attackTar.transform.position = head.position;
        attackTar.SetActive(false);

        if (light != null)
            Destroy(light);
    }

    IEnumerator SetSplashPos()
    {
        // Created once and reused by both UseSkill and ShowTime.
        if (splash == null)
        {
            splash = GameObject.Instantiate(Pet.GetEffect(4));
        }

        // Disabling, waiting one frame, then re-enabling puts the effect through a fresh enable at
        // the head's x/z on the sea plane.
        splash.SetActive(false);
        yield return null;
        splash.transform.position = new Vector3(head.position.x, Global.seaPlaneY, head.position.z);
        splash.SetActive(true);
    }

    public override IEnumerator ShowTime()
    {
        attackEffectOnBody.SetActive(true);
        animAttackLight.enabled = true;
        // Within this class only CancelSkill makes the cannon visible again.
        MonoSingleton<AttackActionMgr>.Instance.SetCannonVisible(false);
        transform.position = new Vector3(15.74f, -3.94f, -16.55f);
        transform.localScale = Vector3.one * 0.02318598f;
        transform.eulerAngles = new Vector3(0, 88.498f, 0);

        PlaySkillMotion();
        AudioPlayer.Play("PetEelSkill1.mp3");
        yield return new WaitForSeconds(0.53f);

        yield return SetSplashPos();
        yield return new WaitForSeconds(0.44f);


        yield return SetSplashPos();
        yield return new WaitForSeconds(1.58f);
        PlaySwimMotion();
    }

    public override IEnumerator PlayUIDetailShowMotion()
    {
        elec.SetActive(true);
        PlayUIDetailShowMotion(new Vector3(3.09f, 0.73f, -9.4f), imgPos, 0.5f * imgScale, detailScale, 0.5f);
        yield break;
    }

    public override void CancelSkill()
    {
        Destroy(gameObject);
        MonoSingleton<AttackActionMgr>.Instance.SetCannonVisible(true);
    }
}
