/*
 * Turns an orange-brown outline on when the data hashtable holds true under attr, and off
 * otherwise. A missing key counts as false. The Outline component is added and styled the first
 * time it is needed, and after that it is only enabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PriceStyleManager : MonoBehaviour
{
    public string attr = "buy";

    private void updateData(Hashtable data)
    {
        Outline o = gameObject.GetComponent<Outline>();
        if (data.ContainsKey(attr) && (bool)data[attr])
        {
            if (o == null)
            {
                o = gameObject.AddComponent<Outline>();
                Color c32 = new Color32(185, 81, 0, 255);
                o.effectColor = c32;
                o.effectDistance = new Vector2(1.5f, -1.5f);
            } else
            {
                o.enabled = true;
            }
        } else
        {
            if (o != null) o.enabled = false;
        }
    }
}
