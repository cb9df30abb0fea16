/*
 * Packs this object's type, name, the object itself and param into a Hashtable and sends it upward
 * as a "clickDelegate" message.
 */
using XLua;
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

[Hotfix]
public class ClickDelegate : MonoBehaviour
{
    public string type;
    public string param;

	public ClickDelegate()
	{
		this.param = string.Empty;
	}

	public void click()
	{
		Hashtable value = new Hashtable();
		value["type"] = this.type;
		value["targetName"] = base.gameObject.name;
		value["target"] = base.gameObject;
        value["param"] = param;
		// Unity calls clickDelegate on this object and every ancestor, and logs an error if none
		// defines it.
		base.SendMessageUpwards("clickDelegate", value);
	}
}
