/*
 * Keeps named objects and sprites, assigned in the inspector, in one Hashtable for lookup by key
 * at runtime. Sprites are stored under an "sp_" prefix so both kinds share the table without their
 * names clashing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectCache : MonoBehaviour
{

    [System.Serializable]
    public class CacheResource
    {
        public string name;
        public UnityEngine.Object resource;
    }

    [SerializeField]
    public CacheResource[] resources;

    [System.Serializable]
    public class CacheSprite
    {
        public string name;
        public Sprite sp;
    }
    [SerializeField]
    public CacheSprite[] sprites;

    Hashtable ht;

    /// <summary>
    /// Builds the table once. A repeated name overwrites the earlier entry, and Get, Set and the
    /// sprite methods need this step to have run first.
    /// </summary>
    void Awake()
    {
        if (ht == null)
        {
            ht = new Hashtable();

            if (resources != null)
            {
                for (int i = 0, max = resources.Length; i < max; i++)
                {
                    ht[resources[i].name] = resources[i].resource;
                }
            }
            if (sprites != null)
            {
                for (int i = 0, max = sprites.Length; i < max; i++)
                {
                    // A sprite named "x" is stored as "sp_x", so Get("sp_x") also returns it,
                    // typed as an Object.
                    ht["sp_" + sprites[i].name] = sprites[i].sp;
                }
            }
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// A missing key returns null instead of throwing.
    /// </summary>
    public Object Get(string key)
    {
        if (!ht.ContainsKey(key))
        {
            return null;
        }
        return (Object)ht[key];
    }

    public void Set(string key, Object value)
    {
        ht[key] = value;
    }

    public void Delete(string key)
    {
        if (ht.ContainsKey(key))
        {
            ht.Remove(key);
        }
    }

    public Sprite GetSprite(string key)
    {
        if (!ht.ContainsKey("sp_" + key))
        {
            return null;
        }
        return (Sprite)ht["sp_" + key];
    }

    public void SetSprite(string key, Sprite value)
    {
        ht["sp_" + key] = value;
    }
    public void DeleteSprite(string key)
    {
        if (ht.ContainsKey("sp_" + key))
        {
            ht.Remove("sp_" + key);
        }
    }
}
