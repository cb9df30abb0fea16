/*
 * Holds Inspector-assigned transforms for a map island and exposes two of them, the ship position
 * and the root, as read-only properties.
 */
using UnityEngine;

public class MapIslandRefStub : MonoBehaviour
{
    [SerializeField]
    private Transform m_ShipPosition;
    [SerializeField]
    private Transform m_LockIslandShipPositionLeft;
    [SerializeField]
    private Transform m_LockIslandShipPositionRight;
    [SerializeField]
    private Transform m_Root;

    public Transform ShipPosition
    {
        get { return m_ShipPosition; }
    }

    public Transform Root
    {
        get { return m_Root; }
    }
}
