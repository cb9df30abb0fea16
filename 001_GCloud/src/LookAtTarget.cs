/*
 * Every frame sets the world rotation back to the x and z angles read in Awake with y at zero, so
 * the yaw stays fixed at zero.
 */
using UnityEngine;

public class LookAtTarget : MonoBehaviour
{
    //看向的目标与锁定的方向
    public Transform LookTarget;
    private Transform _transform;
    private Vector3 LockOnDir;

    void Awake()
    {
        _transform = transform;
        LockOnDir = new Vector3(_transform.eulerAngles.x, 0, _transform.eulerAngles.z);
    }

    // Update is called once per frame
    void Update()
    {
        _transform.eulerAngles = LockOnDir;
    }
}
