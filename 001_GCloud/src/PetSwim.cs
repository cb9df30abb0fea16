/*
 * Declares PetSwim as a MonoBehaviour that has no fields or methods.
 */
using UnityEngine;

public class PetSwim : MonoBehaviour
{
}
