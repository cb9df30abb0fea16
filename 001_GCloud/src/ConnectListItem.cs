/*
 * Runs the onConnect callback, if any, then asks FriendsController to route with a null target and
 * ShopType.None.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ConnectListItem : MonoBehaviour
{
    public UnityAction onConnect;
	public void OnConnectClick()
	{
		if (this.onConnect != null)
        {
            this.onConnect();
        }
		FriendsController.GetInstance().Route(null, ShopType.None);
	}
}
