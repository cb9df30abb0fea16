/*
 * Overrides one float property of its object with a per-language value: RectTransform size,
 * LayoutElement preferred size, or local scale. GetValue looks up Language.CurrentLanguage in
 * languages and uses the value at the same index. Otherwise it falls back to the value the
 * property had when Start ran. Start captures that default first, then writes the chosen value
 * once, so a later language change is not applied.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LocalizationFloat : MonoBehaviour
{
    /// <summary>
    /// These are parallel arrays. For example, languages {"English","German"} with values {120,
    /// NaN} gives 120 for English, and the default for German and for every other language.
    /// </summary>
    public string[] languages;
    public float[] values;
    /// <summary>
    /// The hundreds digit groups the target: 1xx is size delta, 2xx is preferred size and 3xx is
    /// local scale.
    /// </summary>
    public enum Type
    {
        SizeDeltaX = 101,
        SizeDeltaY = 102,

        PreferredWidth = 203,
        PreferredHeight = 204,

        ScaleX = 301,
        ScaleY = 302,
        ScaleZ = 303,
    }

    public Type type = Type.SizeDeltaX;

    void Start()
    {
       
        // The default is captured before anything is written, so it keeps the authored value.
        mDefaultValue = GetDefaultValueInternal();

        switch (type)
        {
            case Type.PreferredWidth:
            case Type.PreferredHeight:
                // Without a LayoutElement, nothing is changed.
                LayoutElement le = GetComponent<LayoutElement>();
                if (le != null)
                {
                    // This inner switch assigns the preferred width or height.
                    switch (type)
                    {
                        case Type.PreferredWidth:
                            le.preferredWidth = GetValue();
                            break;
                        case Type.PreferredHeight:
                            le.preferredHeight = GetValue();
                            break;
                    }
                }
                break;
            case Type.SizeDeltaX:
            case Type.SizeDeltaY:
                // Null for a plain Transform, in which case the size is left alone.
                RectTransform rt = transform as RectTransform;
                if (rt != null)
                {
                    switch (type)
                    {
                        case Type.SizeDeltaX:
                            rt.sizeDelta = new Vector2(GetValue(), rt.sizeDelta.y);
                            break;
                        case Type.SizeDeltaY:
                            rt.sizeDelta = new Vector2(rt.sizeDelta.x, GetValue());
                            break;
                    }
                }
                break;

            case Type.ScaleX:
            case Type.ScaleY:
            case Type.ScaleZ:
                switch (type)
                {
                    case Type.ScaleX:
                        transform.localScale = new Vector3(GetValue(), transform.localScale.y, transform.localScale.z);
                        break;
                    case Type.ScaleY:
                        transform.localScale = new Vector3(transform.localScale.x, GetValue(), transform.localScale.z);
                        break;
                    case Type.ScaleZ:
                        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, GetValue());
                        break;
                }
                break;
        }

    }

    /// <summary>
    /// The value array must be at least as long as the index found, or the lookup throws
    /// IndexOutOfRangeException.
    /// </summary>
    public float GetValue()
    {
        int index = Array.IndexOf(languages, Language.CurrentLanguage);
        return index < 0 || float.IsNaN(values[index]) ? defaltValue : values[index];
    }
    
    /// <summary>
    /// Stays NaN until Start runs, which makes defaltValue read the live property.
    /// </summary>
    float mDefaultValue = float.NaN;

    /// <summary>
    /// In play mode after Start, this returns the captured value even once GetValue has overwritten
    /// the property. In the editor or before Start, it reads the current state.
    /// </summary>
    public float defaltValue
    {
        get
        {
            if (float.IsNaN(mDefaultValue)|| !Application.isPlaying)
            {
                return GetDefaultValueInternal();
            }
            return mDefaultValue;
        }
    }

    /// <summary>
    /// Each type defaults to its authored value; 0 when the component is missing.
    /// </summary>
    float GetDefaultValueInternal()
    {
        // The size-delta types fall through the second switch untouched; the other types ignore
        // the first one.
        RectTransform rt = transform as RectTransform;
        float defaultValue = 0;
        if (rt != null)
        {
            switch (type)
            {
                case Type.SizeDeltaX:
                    defaultValue = rt.sizeDelta.x;
                    break;
                case Type.SizeDeltaY:
                    defaultValue = rt.sizeDelta.y;
                    break;

            }
        }
        LayoutElement le = GetComponent<LayoutElement>();
        switch (type)
        {
            case Type.PreferredWidth:
                defaultValue = le != null ? le.preferredWidth : 0;
                break;
            case Type.PreferredHeight:
                defaultValue = le != null ? le.preferredHeight : 0;
                break;
            case Type.ScaleX:
                defaultValue = transform.localScale.x;
                break;
            case Type.ScaleY:
                defaultValue = transform.localScale.y;
                break;
            case Type.ScaleZ:
                defaultValue = transform.localScale.z;
                break;
        }
        return defaultValue;
    }
}
