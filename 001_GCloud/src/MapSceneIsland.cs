/*
 * Holds one island's id, a validity flag and the ship component placed on it. SetShipComponent
 * parents the ship under the island's ship position and refreshes the ship with the island id.
 * RecycleShipComponent hands the ship back and clears the reference, so GetShipComponent then
 * returns null until a new ship is set.
 */
using UnityEngine;

public class MapSceneIsland : MonoBehaviour
{
	private MapIslandRefStub _mapIslandRefStub;
	private MapSceneIslandShip _mapSceneIslandShip;
	private int _islandId;
	private bool _isValid = true;

	public void RefreshData(int islandId)
	{
		this._islandId = islandId;
	}

	public void SetValidIsland(bool isValid)
	{
		this._isValid = isValid;
	}

	public bool IsValidIsland()
	{
		return this._isValid;
	}

	public MapSceneIslandShip GetShipComponent()
	{
		return this._mapSceneIslandShip;
	}

	public MapSceneIslandShip RecycleShipComponent()
	{
		MapSceneIslandShip result = this._mapSceneIslandShip;
		this._mapSceneIslandShip = null;
		return result;
	}

	public void SetShipComponent(MapSceneIslandShip shipComponent, int islandId)
	{
		this._mapSceneIslandShip = shipComponent;
		if (this._mapSceneIslandShip != null)
		{
			// The MapIslandRefStub is looked up once and cached. If the object has none, the ship
			// keeps its current parent but still gets RefreshData.
			if (!this._mapIslandRefStub)
			{
				this._mapIslandRefStub = this.GetComponent<MapIslandRefStub>();
			}
			if (this._mapIslandRefStub)
			{
				MapUtil.ResetParentAndTransformToRaw(this._mapSceneIslandShip.gameObject, this._mapIslandRefStub.ShipPosition.gameObject);
			}
			this._mapSceneIslandShip.RefreshData(islandId);
		}
	}

	public int GetIslandId()
	{
		return this._islandId;
	}

	public Transform GetObjectRoot()
	{
		MapIslandRefStub mapIslandRefStub = this.GetComponent<MapIslandRefStub>();
		if (mapIslandRefStub != null)
		{
			return mapIslandRefStub.Root;
		}
		return null;
	}
}
