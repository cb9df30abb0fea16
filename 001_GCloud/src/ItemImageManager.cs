/*
 * Gives this object's Image the sketch material unless the data hashtable holds true under attr. A
 * true value sets the material to null, so the default material is used. Nothing happens when the
 * object has no Image.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ItemImageManager : MonoBehaviour
{
    public string attr = "active";

    private void updateData(Hashtable data)
    {
        Image b = gameObject.GetComponent<Image>();
        if (b != null)
        {
            if (data.ContainsKey(attr))
            {
                if ((bool)data[attr])
                {
                    b.material = null;
                }
                else
                {
                    b.material = UIIslandUpgrade.buildSketch;
                }
            }
            else
            {
                b.material = UIIslandUpgrade.buildSketch;
            }
        }
    }
}
