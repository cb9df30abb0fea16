/*
 * Maps sprite names set in the inspector to sprites through a Hashtable, and the mapping can be
 * changed at runtime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpriteCache : MonoBehaviour
{
    [System.Serializable]
    public class CacheResources
    {
        public string name;
        public Sprite resource;
    }

    [SerializeField]
    public CacheResources[] resources;

    Hashtable ht;

    /// <summary>
    /// The table is built in Start, so get, set and del need Start to have run first. The resources
    /// array must be assigned, and if a name repeats, the last sprite with that name is kept.
    /// </summary>
    void Start()
    {
        if (ht == null)
        {
            ht = new Hashtable();

            for (int i = 0, max = resources.Length; i < max; i++)
            {
                ht[resources[i].name] = resources[i].resource;
            }
        }
    }

    public Sprite get(string key)
    {
        if (!ht.ContainsKey(key))
        {
            return null;
        }
        return (Sprite)ht[key];
    }

    public void set(string key, Sprite value)
    {
        ht[key] = value;
    }

    public void del(string key)
    {
        if (ht.ContainsKey(key))
        {
            ht.Remove(key);
        }
    }
}
