using UnityEngine;

/// <summary>
/// Shakes its transform from Shake until Stop, each frame moving it to a random point within
/// positionRange around where it stood, and puts it back on Stop.
/// </summary>
public class Shaker : MonoBehaviour
{
    public Vector3 positionRange = new Vector3(0.1f, 0.1f, 0f);

    private bool _shaking;
    private Vector3 _origin;

    public void Shake()
    {
        if (!_shaking)
            _origin = transform.localPosition;
        _shaking = true;
    }

    public void Stop()
    {
        if (!_shaking)
            return;
        _shaking = false;
        transform.localPosition = _origin;
    }

    private void Update()
    {
        if (!_shaking)
            return;
        transform.localPosition = _origin + new Vector3(
            Random.Range(-positionRange.x, positionRange.x),
            Random.Range(-positionRange.y, positionRange.y),
            Random.Range(-positionRange.z, positionRange.z));
    }

    private void OnDisable()
    {
        Stop();
    }
}
