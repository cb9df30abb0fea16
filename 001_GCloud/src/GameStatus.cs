/// <summary>
/// Three game phases: Login 0, Loading 1, Playing 2, by implicit numbering.
/// </summary>
public enum GameStatus
{
    Login,
    Loading,
    Playing
}
