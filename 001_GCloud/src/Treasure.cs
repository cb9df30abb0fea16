/*
 * A chest whose animator stays frozen on its first state until Open plays that state once with
 * particles. The coroutine finishes when the state reaches its end.
 */
using System.Collections;
using UnityEngine;

public class Treasure : MonoBehaviour
{
    [HideInInspector]
    public int rewardEnergy;

    [HideInInspector]
    public Animator animator;
    public GameObject particle;

    private int stateNameHash;

    private void Awake()
    {
        animator = GetComponentInChildren<Animator>();
        animator.speed = 0F;
        // Stores the starting state so Open can replay it.
        stateNameHash = animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
    }

    private void OnEnable()
    {
        particle.SetActive(false);
        animator.speed = 0;
        // Moves to the position set for the current island on each enable.
        transform.localPosition = Island.GetTreasureConfig(Global.islandData.islandId);
    }

    public IEnumerator Open()
    {
        particle.SetActive(true);
        // A zero-length crossfade from normalized time 0 restarts the state at its beginning.
        animator.CrossFade(stateNameHash, 0, 0, 0);
        animator.speed = 1;
        while (!IsAnimationComplete())
        {
            yield return 0;
        }
    }

    public bool IsAnimationComplete()
    {
        // Reaching 1 means one full pass; on a looping state the value keeps growing.
        return animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1F;
    }
}
