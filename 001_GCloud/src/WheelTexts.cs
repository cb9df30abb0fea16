/*
 * Maps numeric values to sprites set up as inspector pairs. Awake parses each pair's string into a
 * long key, and a later duplicate key replaces an earlier one. GetSprite returns the exact match,
 * or else the nearest key with an error logged, or null when there are no keys.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class WheelTexts : MonoBehaviour
{
    [Serializable]
    public class SpriteMap
    {
        public string value;
        public Sprite sprite;
    }

    [SerializeField]
    public SpriteMap[] sprites;

    public Dictionary<long, Sprite> dictionary = new Dictionary<long, Sprite>();

    void Awake()
    {
        if (sprites != null)
        {
            foreach (SpriteMap item in sprites)
            {
                // Convert.ToInt64 throws on a string that is not numeric, and a null string gives
                // key 0.
                dictionary[Convert.ToInt64(item.value)] = item.sprite;
            }
        }
    }

    public Sprite GetSprite(long value)
    {
        Sprite sprite;
        if (dictionary.TryGetValue(value, out sprite))
        {
            return sprite;
        }
        // Nearest key by absolute difference. For example, keys 100 and 500 with value 320 give
        // distances 220 and 180, so 500 is chosen. On a tie, the key enumerated first is kept.
        long closer = 0;
        long delta = long.MaxValue;
        foreach (long v in dictionary.Keys)
        {
            long t = Math.Abs(v - value);
            if (t < delta)
            {
                delta = t;
                closer = v;
            }
        }
        // This lookup can only fail when the dictionary has no keys at all.
        if (dictionary.TryGetValue(closer, out sprite))
        {
            Debug.LogError(string.Format("Unsupported value:{0} Use {1} instead.", value, closer));
            return sprite;
        }
        Debug.LogError("Dictionary is empty.");
        return null;
    }
}
