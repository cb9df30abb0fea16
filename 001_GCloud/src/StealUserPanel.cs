/*
 * Holds a selected steal target and three candidate user slots.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StealUserPanel : MonoBehaviour
{
    public StealUser selectedUser;

    [SerializeField]
    public StealUser[] users = new StealUser[3];
}
