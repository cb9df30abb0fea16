/// <summary>
/// Build indices and names for the start, login and main scenes.
/// </summary>
public class Scenes
{
    public const int Start = 0;
    public const int Login = 1;
    public const string LoginSceneName = "Login";
    public const int Main = 2;
    public const string MainSceneName = "Main";
}
