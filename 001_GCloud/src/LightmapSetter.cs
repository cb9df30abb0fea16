using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks an object (an island or scene part) that carries baked lighting; RemoveAll takes every
/// one of them away again, as on logout.
/// </summary>
public class LightmapSetter : MonoBehaviour
{
    private static List<LightmapSetter> s_setters = new List<LightmapSetter>();

    private void Awake()
    {
        s_setters.Add(this);
    }

    private void OnDestroy()
    {
        s_setters.Remove(this);
    }

    public static void RemoveAll()
    {
        foreach (LightmapSetter setter in s_setters.ToArray())
        {
            if (setter != null)
                Destroy(setter);
        }
        s_setters.Clear();
    }
}
