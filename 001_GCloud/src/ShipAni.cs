/*
 * Drives a looping animation from an Update counter. Every third frame the local rotation is
 * lerped from start to dest. The child material's _Alpha is faded from 1 toward 0.5, and an
 * animation event can destroy the object.
 */
using UnityEngine;
using DG.Tweening;
using XLua;

public class ShipAni : MonoBehaviour
{
	public Vector3 dest;
	public Vector3 start;
	float frame = 0;
	public int totalFrame = 1000;
    Material mat;
    void Awake()
    {
        mat = transform.GetComponentInChildren<MeshRenderer>(true).material;
    }


    float percent
    {
        set
        {
            transform.localEulerAngles = Vector3.Lerp(start, dest, value);
            // The setter only runs on multiples of 3, so alpha changes only on multiples of 300,
            // e.g. frame 600 of 1000 gives 0.7.
            if (frame % 100 == 0) mat.SetFloat("_Alpha", 1-(value * 0.5f));
        }
    }
	void Update()
	{
        frame ++;
        if (frame % 3 == 0)
		percent = frame / (float)totalFrame;
        // Resets once frame passes totalFrame, so the sweep restarts from start.
        if (frame > totalFrame)
        {
            frame = 0;
        }
    }
    
    #region Animation Event
    void Destroy()
    {
        GameObject.Destroy(transform.gameObject);
    }
    
    #endregion

  
}
