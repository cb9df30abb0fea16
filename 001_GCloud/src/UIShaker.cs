using UnityEngine;

/// <summary>
/// Draws attention to a UI element while enabled: every interval seconds it wobbles its rotation
/// for shakeTime seconds, then rests upright.
/// </summary>
public class UIShaker : MonoBehaviour
{
    public float angle = 10f;
    public float shakeTime = 0.5f;
    public float interval = 2f;
    public float frequency = 20f;

    private float _time;

    private void OnEnable()
    {
        _time = 0f;
    }

    private void Update()
    {
        _time = (_time + Time.deltaTime) % (shakeTime + interval);
        float z = _time < shakeTime ? Mathf.Sin(_time * frequency) * angle * (1f - _time / shakeTime) : 0f;
        transform.localRotation = Quaternion.Euler(0f, 0f, z);
    }

    private void OnDisable()
    {
        transform.localRotation = Quaternion.identity;
    }
}
