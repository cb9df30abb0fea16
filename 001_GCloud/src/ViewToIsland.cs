/*
 * Switches the camera to island view when a tap both starts and ends on an object tagged Island
 * during play. Locked is static, so it is shared by every instance; it blocks the switch, but the
 * tap is still consumed.
 */
using UnityEngine;

public class ViewToIsland : MonoBehaviour
{
    private static bool _locked;

    public static bool Locked
    {
        get
        {
            return _locked;
        }
        set
        {
            _locked = value;
        }
    }

    private bool down;

    private void Update()
    {
        if (Global.gameStatus != GameStatus.Playing) return;
        if (Input.GetMouseButtonDown(0))
        {
            // The press is remembered only if it began on an island.
            down = HitTest();
        }
        // Release must also hit the island, so a drag off it cancels the switch.
        if (down && Input.GetMouseButtonUp(0) && HitTest())
        {
            if (!Locked)
                StartCoroutine(Global.camera.Play(CameraStatus.Island, 0f));
            down = false;
        }
    }

    private bool HitTest()
    {
        // Hits count only when the game is idle, guide is 0, the camera is in Play status, chat is
        // closed and no UI is under the pointer.
        if (!Global.busy && Global.userData.guide == 0 && Global.camera != null &&
            Global.camera.status == CameraStatus.Play && !MonoSingleton<RoomChatMgr>.Instance.isShowingChatPanel && !UIRay())
        {
            Ray ray = Global.camera.cameraComponent.ScreenPointToRay(Input.mousePosition);  
            RaycastHit hit;  
            if (Physics.Raycast(ray, out hit))
            {
                GameObject hitObject = hit.collider.gameObject;
                if (hitObject.CompareTag("Island"))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private bool UIRay()
    {
        // A UI-layer object hit through the UI camera blocks the island tap.
        Ray ray = Global.uiCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            GameObject hitObject = hit.collider.gameObject;
            if (hitObject.layer == LayerMask.NameToLayer("UI")) return true;
        }
        return false;
    }
}
