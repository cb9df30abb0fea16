using UnityEngine;

public class Rotate : MonoBehaviour
{
    private Vector3 angle;

    private void Start()
    {
        angle = transform.eulerAngles;
    }

	// Update is called once per frame
	void Update ()
	{
	    // Spins about Y at 100 degrees per second, whatever the frame rate.
	    angle.y += Time.deltaTime * 100;
        transform.eulerAngles = angle;
	}
}
