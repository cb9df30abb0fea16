/*
 * Groups four public GameObject references, assignable in the Unity Inspector, on one component.
 */
using UnityEngine;

public class AttackAssets : MonoBehaviour
{
    public GameObject attackCannon;
    public GameObject attackShell;
    public GameObject attackElecShell;
    public GameObject islandLoading;

}
