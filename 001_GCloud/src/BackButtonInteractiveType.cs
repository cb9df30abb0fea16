/// <summary>
/// Three choices numbered 0 to 2, with Response at 0, so it is the default.
/// </summary>
public enum BackButtonInteractiveType
{
    Response,
    Block,
    Ignore,
}
