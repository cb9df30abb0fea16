/*
 * Exposes an inspector-assigned array of sprites; it has no logic of its own.
 */
using UnityEngine;

public class SpriteAssets : MonoBehaviour
{
    public Sprite[] sprites;
}
