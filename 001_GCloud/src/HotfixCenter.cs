
// Starts the script patch of a new game object; this build loads no patch scripts, so none starts.
public static class HotfixCenter
{
    public static void TryStartupHotfix(object target)
    {
    }
}
