using UnityEngine;

/// <summary>
/// The feeding charge of the pet panel; isPlaying holds while a heart is flying to the pet.
/// </summary>
public class PetChargeOnUI : MonoBehaviour
{
    public static bool isPlaying;
}
