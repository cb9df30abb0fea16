using UnityEngine;

/// <summary>
/// The star earned by a ship level-up on the map: it appears in front of the camera and flies to
/// the star counter like the island's stars.
/// </summary>
public static class StarFly4Map
{
    public static void Play()
    {
        Transform cam = Global.camera.transform;
        EventCenter.Invoke("StarFly", cam.position + cam.forward * 7f);
    }
}
