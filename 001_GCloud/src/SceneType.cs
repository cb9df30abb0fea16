/// <summary>
/// Build indexes of the game's scenes; the start scene is 0.
/// </summary>
public enum SceneType
{
    Start = 0,
    Login = 1,
    Main = 2,
}
