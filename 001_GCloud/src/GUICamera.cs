/*
 * Publishes this object's Camera globally as the UI camera on Awake.
 */
using UnityEngine;

public class GUICamera : MonoBehaviour
{
    private Camera mCamera;

    private void Awake()
    {
        mCamera = GetComponent<Camera>();
        Global.uiCamera = mCamera;
    }
}
