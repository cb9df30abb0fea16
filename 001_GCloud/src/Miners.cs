using UnityEngine;

/// <summary>
/// One miner of the pearl mine. It is shown while the player is at the mine, digs while the mine
/// is producing and stands idle once it is full.
/// </summary>
public class Miners : MonoBehaviour
{
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private ParticleSystem levelUpParticle;

    private bool isWorking;

    public void SetMinerActive(bool active)
    {
        gameObject.SetActive(active);
        // The animator forgets its parameters when deactivated, so the work state is set again.
        if (active)
            SetWorkStatus(isWorking);
    }

    public void SetWorkStatus(bool working)
    {
        isWorking = working;
        if (gameObject.activeInHierarchy)
            animator.SetBool("work", working);
    }

    public void PlayLevelUpParticle()
    {
        levelUpParticle.Play();
    }
}
