/// <summary>
/// Pets shown with the gift items, named after the island they belong to.
/// </summary>
public class PetInfo
{
    public enum KeyCode
    {
        India = PetID.electricEel,
        Egypt = PetID.octopus,
    }
}
