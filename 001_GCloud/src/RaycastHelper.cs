using System;
using UnityEngine;

/// <summary>
/// Makes a scene object clickable: a tap whose ray from the game camera first hits this object's
/// collider runs the added events, unless the game is busy.
/// </summary>
public class RaycastHelper : MonoBehaviour
{
    private Action _onClick;

    public void AddEvent(Action onClick)
    {
        _onClick += onClick;
    }

    private void Update()
    {
        if (_onClick == null || !Input.GetMouseButtonDown(0) || Global.busy)
            return;

        RaycastHit hit;
        Ray ray = Global.camera.cameraComponent.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit) && hit.collider.gameObject == gameObject)
            _onClick();
    }
}
