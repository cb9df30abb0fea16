using System.Collections;
using UnityEngine;

/// <summary>
/// Moves a transform along recorded poses, one pose per recorded frame; yield it to wait until
/// the last pose is reached. speed is poses per frame, so 1.5 replays half again as fast.
/// </summary>
public class MoveByMap : IEnumerator
{
    public float speed = 1f;

    private Transform target;
    private Vector3[] positions;
    private Vector3[] eulerAngles;
    private bool isLocal;
    private float cursor;

    public MoveByMap(Transform target, Vector3[] positions, Vector3[] eulerAngles, bool isLocal)
    {
        this.target = target;
        this.positions = positions;
        this.eulerAngles = eulerAngles;
        this.isLocal = isLocal;
    }

    public object Current
    {
        get { return null; }
    }

    public bool MoveNext()
    {
        if (positions.Length == 0)
            return false;
        cursor = Mathf.Min(cursor + speed, positions.Length - 1);
        int index = Mathf.FloorToInt(cursor);
        int next = Mathf.Min(index + 1, positions.Length - 1);
        float t = cursor - index;
        Vector3 position = Vector3.Lerp(positions[index], positions[next], t);
        Quaternion rotation = Quaternion.Lerp(Quaternion.Euler(eulerAngles[index]), Quaternion.Euler(eulerAngles[next]), t);
        if (isLocal)
        {
            target.localPosition = position;
            target.localRotation = rotation;
        }
        else
        {
            target.position = position;
            target.rotation = rotation;
        }
        return cursor < positions.Length - 1;
    }

    public void Reset()
    {
        cursor = 0f;
    }
}
