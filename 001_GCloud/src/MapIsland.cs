/*
 * Assigns or frees a port slot for one island, depending on where it lies relative to the current
 * island. SetData stores the shipyard and island number and can run the check at once, and each
 * MapArriveAtNextIsland event runs it again. Islands without a ship position give their slot back,
 * and the others push the port to ShipPosition. Islands within one of totalMap also free the slots
 * past the map's end.
 */
using UnityEngine;
using Holoville.HOTween;

public class MapIsland : MonoBehaviour
{
	[SerializeField]
	private Transform m_ShipPosition;	
	public Transform ShipPosition { get { return m_ShipPosition; } }
	
	[SerializeField]
    private Transform m_Root;
	public Transform Root { get { return m_Root; } }
	
	/// <summary>
	/// Stays -1 until SetData; until then m_MapShipyard is null, so events return early.
	/// </summary>
	int IslandNo = -1;

	MapShipyard m_MapShipyard = null;
	MapModel m_MapModel = null;

	void Awake()
	{
		m_MapModel = MapManager.Instance.mapModel;
		if (m_MapModel == null)
		{
			Debug.LogError("MapModel为空");
		}

		EventCenter.AddListener(EventNames.MapArriveAtNextIsland.ToString(), OnArriveAtNextIsland);
	}

	void OnDestroy()
	{
		EventCenter.RemoveListener(EventNames.MapArriveAtNextIsland.ToString(), OnArriveAtNextIsland);
	}

	void OnArriveAtNextIsland(object obj = null)
	{
		if (!gameObject.activeSelf)
		{
			return;
		}

		if (m_MapModel == null)
		{
			return;
		}

		if (m_MapShipyard == null)
		{
			return;
		}

		int portNo = -1;

		if (!CanRecievePort(out portNo))
		{
			return;
		}

		if (IsLockIsland())
		{
			LockIslandDoNotHavePort(portNo);
		}
		else
		{
			NormalIslandHavePort(portNo);
		}

		if (IsNearMaxIsland())
		{
			OutOfBoundsDoNothavePort();
		}
	}

	bool CanRecievePort(out int portNo) 
	{
		int currentIslandNum = m_MapModel.CurrentIslandNum;
		// The slot is the distance ahead of the current island: island 7 with current island 5
		// gives slot 2, while island 8 gives 3 and is ignored.
		portNo = IslandNo - currentIslandNum;

		if (portNo >= 3 || portNo < 0)
		{
			return false;
		}

		return true;
	}

	public void SetData(MapShipyard mapShipyard, int no, bool showPort)
	{
		m_MapShipyard = mapShipyard;
		IslandNo = no;

		if (showPort)
		{
			OnArriveAtNextIsland();
		}
	}

	bool IsLockIsland()
	{
		if (m_ShipPosition == null)
		{
			return true;
		}

		return false;
	}

	bool IsNearMaxIsland()
	{
		//超过最大值时注意回收第3个站点
		if ((m_MapModel.totalMap - IslandNo) <= 1)
		{
			return true;
        }

		return false;
	}

	void LockIslandDoNotHavePort(int portNo)
	{
        m_MapShipyard.RecoveryPortOfNotUse(portNo);
	}

	void NormalIslandHavePort(int portNo)
	{
		m_MapShipyard.IslandRecievePushPort(portNo, ShipPosition, IslandNo);
	}

	void OutOfBoundsDoNothavePort()
	{
		int totalWidth = m_MapModel.totalMap - m_MapModel.CurrentIslandNum;

		// Slots past the remaining width are freed: totalMap 10 and current island 9 give width 1,
		// so slot 2 is recycled.
		for (int i = totalWidth + 1; i < 3; i++)
		{
			m_MapShipyard.RecoveryPortOfNotUse(i);
		}
	}
}
