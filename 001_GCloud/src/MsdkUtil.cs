using UnityEngine;

/// <summary>
/// Brings up the MSDK side at start-up: on the Tencent build a lasting TencentDelegate, which
/// registers the SDK callbacks in its Awake.
/// </summary>
public static class MsdkUtil
{
    public static void InitMsdk()
    {
        if (!Global.IsTencentPlatform || TencentDelegate.Instance != null)
            return;

        GameObject go = new GameObject(typeof(TencentDelegate).Name);
        Object.DontDestroyOnLoad(go);
        go.AddComponent<TencentDelegate>();
    }
}
