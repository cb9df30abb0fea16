/*
 * Keeps a running count per item key and a name-to-sprite cache for the fly-in popups. Parse
 * merges a hashtable of integer counts into the totals and skips the "sprite" entry. Any key whose
 * total drops to zero or below is removed, so HasKey, GetValue and GetFirstKey only see positive
 * totals. DecreaseValue uses up counts, and AddImage fills the cache that GetImage reads.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using XLua;

public class FlyIntoActivityCenterData
{
    /// <summary>
    /// Totals per item key; after Parse or DecreaseValue every stored value is positive.
    /// </summary>
    private Dictionary<string,int> dicData;
    /// <summary>
    /// 图片缓存
    /// </summary>
    private Dictionary<string, Sprite> imageList;

    public FlyIntoActivityCenterData()
    {
        dicData = new Dictionary<string, int>();
        imageList = new Dictionary<string, Sprite>();
    }


    /// <summary>
    /// 解析数据
    /// </summary>
    /// <param name="hash"></param>
    public bool Parse(Hashtable hash)
    {
        foreach (DictionaryEntry item in hash)
        {
            string key = item.Key.ToString();
            if (key.Equals("sprite"))
            {
                continue;
            }
            // The cast throws InvalidCastException if the value is not a boxed int, such as a long
            // or a string.
            int count = (int)item.Value;
            if (dicData.ContainsKey(key))
            {
                dicData[key] += count;
            }
            else
            {
                dicData.Add(key,count);
            }
            // Example: a stored 2 plus an incoming -3 gives -1, so the entry is removed and
            // GetValue returns 0; a new key with count 0 is added and removed at once.
            if (dicData[key] <= 0)
            {
                dicData.Remove(key);
            }
        }
        return true;
    }

    public int GetValue(string key)
    {
        if (dicData.ContainsKey(key))
        {
            return dicData[key];
        }
        return 0;
    }


    public void DecreaseValue(string key, int num)
    {
        if (dicData.ContainsKey(key))
        {
            // Missing keys are ignored; example: 3 minus 5 gives -2, so the key is removed.
            if (dicData[key] > 0)
            {
                dicData[key] -= num;
                if (dicData[key] <= 0)
                {
                    dicData.Remove(key);
                }
            }
        }

    }

    /// <summary>
    /// 获取任意一个key
    /// </summary>
    /// <returns></returns>
    public string GetFirstKey()
    {
        if (dicData.Keys.Count>0)
        {
            // Dictionary enumeration order is not defined, so this is any key, not the oldest one.
            return dicData.Keys.First();
        }
        return string.Empty;
    }
    public bool HasKey(string key)
    {
        return dicData.ContainsKey(key);
    }



    public void AddImage(string[] names, Sprite[] sprite)
    {
        // A mismatch is only logged; the loop follows sprite.Length, so fewer names than sprites
        // throws IndexOutOfRangeException and extra names are ignored.
        if (names.Length!=sprite.Length)
        {
            Debug.LogError("[FlyIntoActivityCenterData] SetImage：道具名字个数和道具图片个数不想等");
        }
        for (int i = 0; i < sprite.Length; i++)
        {
            // The first sprite registered for a name stays; later sprites for that name are
            // dropped.
            if (imageList.ContainsKey(names[i]))
            {
                continue;
            }
            imageList.Add(names[i], sprite[i]);
        }
    }

    /// <summary>
    /// 获取飞行的图片
    /// </summary>
    /// <returns></returns>
    public Sprite GetImage(string propName)
    {
        if (imageList.ContainsKey(propName))
        {
           return imageList[propName];
        }
        // An unknown name logs an error and returns null.
        Debug.LogError("获取不到图片，propName = " + propName);
        return null;
    }

}
