using Msdk;

// Asks the sign-in SDK which platform apps are on the device.
public static class PlatformUtil
{
    public static bool IsWXInstalled()
    {
        return WGPlatform.Instance.WGIsPlatformInstalled(ePlatform.ePlatform_Weixin);
    }
}
