/// <summary>
/// Values of the user's "guide" step.
/// </summary>
public static class GuideTrigger
{
    public const int Completed = 0;
}
