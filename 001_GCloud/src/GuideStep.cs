/// <summary>
/// Integer ids for guide steps, with 5 and 10 skipped; GainPet is the step reported when the
/// loading page finishes.
/// </summary>
public class GuideStep
{
    public const int Map = 0;
    public const int Build = 1;
    public const int WheelAnimator = 2;
    public const int Attack = 3;
    public const int Shield = 4;
    public const int BeAttacked = 6;
    public const int GainPet = 7;
    public const int Revenge = 8;
    public const int Steal = 9;
    public const int FreeEnergy = 11;
}
