/*
 * Holds an inspector-assigned array of pet icon sprites.
 */
using UnityEngine;
public class PetAssets:MonoBehaviour
{
    public Sprite[] icon;
}
