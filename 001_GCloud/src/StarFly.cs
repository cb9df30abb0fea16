using System.Collections;
using UnityEngine;

/// <summary>
/// A star flying from where it was earned to the star counter (StarGain.worldPosition) in an arc;
/// activeCount tells how many are on their way.
/// </summary>
public class StarFly : MonoBehaviour
{
    public static int activeCount;

    private const float FlyTime = 0.8f;

    public IEnumerator Fly(Vector3 startPosition)
    {
        activeCount++;
        transform.position = startPosition;
        AudioPlayer.Play("StarAppear.mp3");
        float time = 0f;
        // The target is read every frame, since the counter's world position follows the camera.
        while (time < FlyTime)
        {
            time += Time.deltaTime;
            float t = Mathf.Clamp01(time / FlyTime);
            Vector3 position = Vector3.Lerp(startPosition, StarGain.worldPosition, t);
            position.y += Mathf.Sin(t * Mathf.PI) * 2f;
            transform.position = position;
            yield return null;
        }
        activeCount--;
        Destroy(gameObject);
    }
}
