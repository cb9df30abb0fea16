/*
 * Carries the settings for one sound request. Each setter assigns one field and returns the same
 * instance, so calls chain, as in new AudioParms(name).Delay(1f).Loop().
 */
using System;
using UnityEngine;

[Serializable]
public class AudioParms
{
    public string name = string.Empty;
    public AudioType type;
    [Tooltip("0表示播放时间为AudioClip的长度")] public float duration;
    public float delay;
    public bool loop;

    public AudioParms()
    {

    }

    public AudioParms(string name)
    {
        this.name = name;
    }

    public AudioParms Type(AudioType type)
    {
        this.type = type;
        return this;
    }

    public AudioParms Duration(float duration)
    {
        this.duration = duration;
        return this;
    }

    public AudioParms Delay(float delay)
    {
        this.delay = delay;
        return this;
    }

    /// <summary>
    /// Can only turn looping on; clearing it takes a direct assignment to the loop field.
    /// </summary>
    public AudioParms Loop()
    {
        this.loop = true;
        return this;
    }
}
