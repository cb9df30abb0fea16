// Stand-in for the performance agent (CubeApmAgent): there is no performance service, so the game's marks go nowhere.
public static class CubeApmAgent
{
    public static void SetAppId(string appId)
    {
    }

    public static void EnableDebugMode()
    {
    }

    public static void InitContext()
    {
    }

    public static void SetUserId(string userId)
    {
    }

    public static void MarkLoadlevel(string levelName, int levelType = 0)
    {
    }

    public static void MarkLoadlevelCompleted()
    {
    }

    public static void MarkLevelFin()
    {
    }
}
