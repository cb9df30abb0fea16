/*
 * Replays the target while enabled by turning it off and on again every _delayTime seconds.
 */
using System.Collections;
using UnityEngine;

public class AnimationDelayInvoker : MonoBehaviour
{
    [SerializeField]
    private GameObject _target;
    [SerializeField]
    private float _delayTime = 10f;

    private Coroutine coroutine;

    private void Start()
    {
        // OnEnable runs before Start, and the loop's first pass has already activated the target,
        // so this hides it until the next pass.
        _target.SetActive(false);
    }

    private void OnEnable()
    {
        coroutine = StartCoroutine(Play());
    }

    private void OnDisable()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
    }

    private IEnumerator Play()
    {
        while (true)
        {
            _target.SetActive(false);
            _target.SetActive(true);
            yield return new WaitForSeconds(_delayTime);
        }
    }
}
