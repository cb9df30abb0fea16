/// <summary>
/// The fn parameter defaults to null, so an Animate target may receive no callback.
/// </summary>
public delegate void Animate(AniFinished fn = null);
