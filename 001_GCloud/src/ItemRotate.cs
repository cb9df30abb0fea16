/*
 * Spins the object about its local z axis at 120 degrees per second.
 */
using UnityEngine;

public class ItemRotate : MonoBehaviour {
  private float rotateSpeed = 120.0f;

	void Update () {
		transform.Rotate(Vector3.forward * Time.deltaTime * rotateSpeed, Space.Self);
	}
}
