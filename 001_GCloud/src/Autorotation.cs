using UnityEngine;

/// <summary>
/// Spins its object at a constant angular velocity, in degrees per second about each local axis.
/// </summary>
public class Autorotation : MonoBehaviour
{
    public Vector3 eulerAnglesVelocity;

    void Update()
    {
        transform.Rotate(eulerAnglesVelocity * Time.deltaTime, Space.Self);
    }
}
