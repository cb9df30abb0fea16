using UnityEngine;

public class ItemFloat : MonoBehaviour {

    Vector3 startPos;
    float rate;
    float range;
	// Use this for initialization
	void Start () {
        startPos = transform.localPosition;
        rate = 0.8f;
        range = 0.07f;
	}
	
	// Update is called once per frame
	void Update () {
        // Bobs up to 0.07 above and below the start position; at rate 0.8 one full cycle takes
        // about 7.9 s (2π / 0.8).
        transform.localPosition = startPos + Mathf.Sin(Time.time * rate) * Vector3.up * range;
	}
}
