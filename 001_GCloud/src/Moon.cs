/*
 * Loads the moon scene prefab asynchronously and places it under the given parent, but only at
 * night by the device's local clock.
 */
using UnityEngine;
using System.Collections;
using XLua;

[Hotfix]
public class Moon : MonoBehaviour
{
    public GameObject go;

    [Hotfix]
    public static IEnumerator Initialize(Transform parent)
    {
        // Hour is shifted by one, so this holds for local hours 20 through 23 and 0 through 5.
        if (System.DateTime.Now.Hour + 1 >= 21 || System.DateTime.Now.Hour + 1 <= 6)
		{
            var request = GameAssets.LoadAsync<GameObject>("Common/Scene/Moon");
            yield return request;
            var go2= request.asset as GameObject;
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // parent.
            GameObject.Instantiate(go2).transform.SetParent(parent, false);
        }
    }

    void Start()
    {
        
    }


}
