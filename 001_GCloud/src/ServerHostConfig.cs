/// <summary>
/// Groups pairs of environment name and host constants, each host given with its port. The
/// iOS-verify, stress-test and Oasis hosts have no matching name constant, and the "test" host is
/// the only one without a port.
/// </summary>
public class ServerHostConfig
{
    public const string TencentProductionName = "release";
    public const string TencentProductionHost = "prod.game-host.example:8080";

    public const string TencentQaName = "qa";
    public const string TencentQaHost = "test.game-host.example:8200";

    public const string TencentWGName = "wg";
    public const string TencentWgHost = "wg.game-host.example:8080";

    public const string DevelopmentName = "php";
    public const string DevelopmentHost = "192.168.0.53:8080";

    public const string PreDeployName = "pre";
    public const string PreDeployHost = "203.0.113.10:8080";

    public const string TencentTestName = "test";
    public const string TencentTestHost = "test.game-host.example";

    public const string TencentiOSVerifyHost = "test.game-host.example:8300";
    public const string TencentStressTestHost = "test.game-host.example:8100";

    public const string DevTestName = "syhm";
    public const string DevTestHost = "dev.game-host.example:8080";
    
    public const string OasisDevHost = "oasis-test.game-host.example:8080";
}
