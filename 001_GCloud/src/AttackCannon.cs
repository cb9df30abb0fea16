using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The player's cannon in the attack view: it turns to the target, fires the shell from its
/// muzzle and can be loaded with a pet instead of the normal shell.
/// </summary>
public class AttackCannon : MonoBehaviour
{
    // Seconds from the fire animation's start to the shell leaving the muzzle.
    public float shootDelay = 0.3f;
    public GameObject attackEffect;
    public GameObject petEffect;
    [SerializeField]
    private Animator animator;
    // Turns about y to aim; the muzzle is where shells leave.
    [SerializeField]
    private Transform turret;
    [SerializeField]
    private Transform muzzle;
    [SerializeField]
    private GameObject model;

    private Vector3 initialEulerAngles;

    void Awake()
    {
        initialEulerAngles = turret.localEulerAngles;
        attackEffect.SetActive(false);
        petEffect.SetActive(false);
    }

    public void Prepare()
    {
        turret.DOKill();
        turret.localEulerAngles = initialEulerAngles;
        attackEffect.SetActive(false);
        model.SetActive(true);
        animator.SetTrigger("prepare");
    }

    public void Back()
    {
        animator.SetTrigger("back");
        PetEffectActive(false);
    }

    /// <summary>
    /// Turns the turret in 0.5 s until it faces the target; space is the attack view's root.
    /// </summary>
    public IEnumerator TakeAim(Transform space, Vector3 worldPos)
    {
        Vector3 direction = space.InverseTransformDirection(worldPos - turret.position);
        direction.y = 0f;
        if (direction.sqrMagnitude < 0.0001f)
            yield break;
        Quaternion target = space.rotation * Quaternion.LookRotation(direction);
        AudioPlayer.Play("AttackCannonRotate.mp3");
        turret.DOKill();
        yield return turret.DORotate(target.eulerAngles, 0.5f).SetEase(Ease.OutQuad).WaitForCompletion();
    }

    public void Shoot()
    {
        animator.SetTrigger("shoot");
        AudioPlayer.Play("AttackCannonShoot.mp3");
    }

    /// <summary>
    /// The shot is over: the flash goes out and the cannon settles.
    /// </summary>
    public void Shooted()
    {
        attackEffect.SetActive(false);
        PetEffectActive(false);
        animator.SetTrigger("idle");
    }

    /// <summary>
    /// The shot did not go out, so the cannon turns back to wait for the next one.
    /// </summary>
    public void ShootFail()
    {
        attackEffect.SetActive(false);
        PetEffectActive(false);
        turret.DOKill();
        turret.DOLocalRotate(initialEulerAngles, 0.3f);
        animator.SetTrigger("idle");
    }

    public Vector3 GetShellLaunchPosition()
    {
        return muzzle.position;
    }

    public void SetVisibleOnUsePet(bool visible)
    {
        model.SetActive(visible);
    }

    /// <summary>
    /// Slides the shell into the muzzle in 0.3 s; a pet shell lights the pet effect.
    /// </summary>
    public IEnumerator LoadShell(Transform shell, bool isPet)
    {
        Vector3 start = shell.position;
        float time = 0f;
        while (time < 0.3f)
        {
            time += Time.deltaTime;
            shell.position = Vector3.Lerp(start, muzzle.position, time / 0.3f);
            yield return null;
        }
        shell.position = muzzle.position;
        PetEffectActive(isPet);
    }

    public void PetEffectActive(bool active)
    {
        petEffect.SetActive(active);
    }
}
