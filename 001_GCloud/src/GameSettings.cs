/*
 * Holds build and environment settings as a Unity asset loaded from Resources, and derives the
 * game server URL from the target platform or a runtime host override. GetServerUrl asks
 * GetInUseServerHost, which uses the custom host outside the release environment and otherwise
 * maps TargetPlatform to a fixed host.
 */
using UnityEngine;

public class GameSettings : ScriptableObject
{
    private static GameSettings mInstance;

    public int versionCode;
    public int BuildNumber;

    /// <summary>
    /// This field is private and not serialized by Unity, so it only holds what SetCustomServerHost
    /// sets during the session.
    /// </summary>
    private string _customServerHost = string.Empty;

    public GameTargetPlatform TargetPlatform = GameTargetPlatform.TencentWg;

    public bool IsQAEnv
    {
        get { return GameTargetPlatform.TencentQA == TargetPlatform; }
    }

    public bool IsWgDevEnv
    {
        get { return GameTargetPlatform.TencentWg == TargetPlatform;  }
    }

    public bool IsReleaseEnv
    {
        get { return GameTargetPlatform.TencentRelease == TargetPlatform; }
    }

    public static GameSettings Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = Resources.Load<GameSettings>("GameSettings");
                // When no asset with that name exists, an in-memory instance with the field
                // defaults is used: TencentWg as the platform and build number 0.
                if (mInstance == null)
                {
                    mInstance = CreateInstance<GameSettings>();
                    Debug.LogWarning("No GameSettings.");
                }
            }
            return mInstance;
        }
    }

    public string GetInUseServerHost()
    {
        return (!IsReleaseEnv && !string.IsNullOrEmpty(_customServerHost)) ? _customServerHost : GetHostByPlatform();
    }

    public void SetCustomServerHost(string host)
    {
        _customServerHost = host;
    }

    private string GetHostByPlatform()
    {
        var host = "release.game.example:8080";
        switch (TargetPlatform)
        {
            case GameTargetPlatform.TencentWg:
                host = "dev.game.example:8080";
                break;
            case GameTargetPlatform.TencentQA:
                host = "qa.game.example:8200";
                break;
            case GameTargetPlatform.TencentRelease:
                host = "release.game.example:8080";
                break;
            case GameTargetPlatform.OasisDev:
                host = "test.game.example:8080";
                break;
            // A platform with no mapping logs an error and keeps the release host set above.
            default:
                Debug.LogError("unhandle game platform:" + TargetPlatform);
                break;
        }
        return host;
    }
    
    public string GetServerUrl()
    {
        var protocol = "http";
        var host = GetInUseServerHost();

        // Only the exact release host string gets https, and a custom host equal to that string
        // does too.
        if (host == "release.game.example:8080")
        {
            protocol = "https";
        }
        return string.Format("{0}://{1}/{2}", protocol, host, Global.IsTencentPlatform?"islandwg/m/" : "war/sharkboom/m/");
    }
}
