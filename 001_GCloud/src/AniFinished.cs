/// <summary>
/// Parameterless callback type; Animate takes one as its optional completion argument.
/// </summary>
public delegate void AniFinished();
