using System.Collections;

/// <summary>
/// Readies the big map while logging in: the map module is made, so its buttons and events work
/// from the first frame; the map itself loads when it is entered.
/// </summary>
public static class BigMapScene
{
    public static IEnumerator Init()
    {
        CSharpSingleton<MapModule>.Instance.SetGobackEnabled(true);
        yield break;
    }
}
