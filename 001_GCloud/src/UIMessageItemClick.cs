/*
 * Sends ClickEventHandler upwards with a Hashtable holding the grandparent object's name and the
 * grandparent object itself.
 */
using UnityEngine;
using System.Collections;

public class UIMessageItemClick : MonoBehaviour {

	public void clickDelegate(){
		Hashtable args = new Hashtable();
		args ["name"] = transform.parent.parent.name;
		args ["target"] = transform.parent.parent.gameObject;
		
		SendMessageUpwards ("ClickEventHandler", args);
	}
}
