/*
 * Sends a "buyItem" message up the hierarchy, carrying this object's name.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour 
{
	public void buy()
	{
		SendMessageUpwards ("buyItem", gameObject.name);
	}
}
