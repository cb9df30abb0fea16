/*
 * Spins this object about its local Z axis at two full turns per second.
 */
using UnityEngine;
public class StarRotate : MonoBehaviour {
    Transform _transform;
	void Start () {
        _transform = transform;
	}
	void Update () {
        Vector3 _angle = _transform.localEulerAngles;
        // Scaling by deltaTime keeps the spin speed independent of frame rate.
        _transform.localEulerAngles = new Vector3(_angle.x, _angle.y, _angle.z + 720 * Time.deltaTime);
	}
}
