using UnityEngine;

/// <summary>
/// Component singleton: the instance is the last one that woke, or is made on first use on a new
/// object that survives scene loads. OnAwake runs once the instance is set.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T s_instance;

    public static T Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                Object.DontDestroyOnLoad(go);
                // AddComponent runs Awake, which sets s_instance.
                s_instance = go.AddComponent<T>();
            }
            return s_instance;
        }
    }

    public static bool HasInstance
    {
        get { return s_instance != null; }
    }

    private void Awake()
    {
        s_instance = (T)this;
        OnAwake();
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    /// <summary>
    /// Drops the session's data; managers override it.
    /// </summary>
    public virtual void ClearDataAndStatus()
    {
    }
}
