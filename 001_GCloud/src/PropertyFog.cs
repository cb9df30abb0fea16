/*
 * Holds fog settings and mirrors each change into Unity's scene-wide RenderSettings. Every setter
 * writes the backing field and then the matching global value, so any fog change made here affects
 * the whole scene. Getters return only the stored field, and the serialized defaults reach
 * RenderSettings only when a setter runs.
 */
using UnityEngine;

public class PropertyFog : MonoBehaviour
{
    [SerializeField]
    private bool mOpen = true;
    [SerializeField]
    private Color mFogColor = Color.white;
    [SerializeField]
    private float mStart = 1.14f;
    [SerializeField]
    private float mEnd = 2.0f;

    public bool Open{
        get { return mOpen; }
        set 
        {
            mOpen = value;
            RenderSettings.fog = mOpen;
        }
    }

    public Color FogColor{
        get { return mFogColor; }
        set
        {
            mFogColor = value;
            RenderSettings.fogColor = mFogColor;
        }
    }

    public float FogStart{
        get{ return mStart; }
        set
        {
            mStart = value;
            RenderSettings.fogStartDistance = mStart;
        }
    }

    public float FogEnd{
        get{ return mEnd; }
        set
        {
            mEnd = value;
            RenderSettings.fogEndDistance = mEnd;
        }
    }
}
