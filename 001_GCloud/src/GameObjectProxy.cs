/*
 * Wraps a prefab instance that is loaded asynchronously, letting callers set activity, parent,
 * position and angles before the object exists. Those settings sit in fields and are applied when
 * LoadAsync instantiates the asset; after that each setter writes straight to the live transform.
 * Destroy drops the instance and the request, and a pending load notices this and stops.
 */
using UnityEngine;
using System.Collections;
using XLua;

[Hotfix]
public class GameObjectProxy
{
    /// <summary>
    /// Sentinel for "not set"; a position or angle exactly equal to it is treated as unassigned and
    /// never applied.
    /// </summary>
    private static Vector3 Unassigned = new Vector3(-10000, -10000, -10000);
    private Vector3 mPosition = Unassigned;
    private Vector3 mEulerAngles = Unassigned;

    private string path;
    private GameAssetRequest request;

    private Transform mParent = null;
    private bool mWorldPositionStays;

    private GameObject mGameObject = null;

    [Hotfix]
    public GameObjectProxy(string path)
    {
        this.path = path;
    }

    [Hotfix]
    public void Load()
    {
        // Does nothing when an instance exists or a request is pending, so repeated calls start
        // only one load.
        if (mGameObject == null && request == null)
        {
            CoroutineProxy.Start(LoadAsync());
        }
    }

    [Hotfix]
    public IEnumerator WaitforForLoad()
    {
        Load();
        // Polls once per frame until LoadAsync has produced the instance.
        while (gameObject == null)
        {
            yield return 0;
        }
    }

    [Hotfix]
    IEnumerator LoadAsync()
    {
        GameAssetRequest req = GameAssets.LoadAsync<GameObject>(path);
        request = req;
        yield return req;

        // The proxy was destroyed (or reloaded) while this request was pending.
        if (request != req)
        {
            yield break;
        }

        if (request.asset == null)
        {
            Debug.LogError("Load assets failed. Path:" + path);
        }
        else
        {
            mGameObject = GameObject.Instantiate(request.asset as GameObject);
            // Uses the flag recorded by SetActive, which defaults to false, so an instance created
            // through Load alone starts inactive.
            mGameObject.SetActive(active);
            // Stored parent, position and angles are applied to the new instance.
            if (mParent != null)
            {
                mGameObject.transform.SetParent(mParent, mWorldPositionStays);
            }

            if (mPosition != Unassigned)
            {
                mGameObject.transform.position = mPosition;
            }

            if (mEulerAngles != Unassigned)
            {
                mGameObject.transform.eulerAngles = mEulerAngles;
            }
        }
    }

    private bool active = false;

    [Hotfix]
    public void SetActive(bool value)
    {
        active = value;

        if (mGameObject != null)
        {
            mGameObject.SetActive(value);
        }
        else if (request == null)
        {
            if (active)
            {
                Load();
            }
        }
    }

    [Hotfix]
    public void SetParent(Transform parent)
    {
        SetParent(parent, true);
    }

    [Hotfix]
    public void SetParent(Transform parent, bool worldPositionStays)
    {
        if (gameObject != null)
        {
            gameObject.transform.SetParent(parent, worldPositionStays);
        }
        else
        {
            mParent = parent;
            mWorldPositionStays = worldPositionStays;
            // LoadAsync assigns mPosition and mEulerAngles as world values after parenting, so
            // values set before this call are converted here from parent-local to world space;
            // values set afterwards are used as given.
            if (!worldPositionStays)
            {
                if (mPosition != Unassigned)
                {
                    mPosition = mParent.TransformPoint(mPosition);
                }

                if (mEulerAngles != Unassigned)
                {
                    mEulerAngles = (mParent.rotation * Quaternion.Euler(mEulerAngles)).eulerAngles;
                }
            }
        }
    }

    [Hotfix]
    public void Destroy()
    {
        if (mGameObject != null)
        {
            GameObject.Destroy(mGameObject);
        }

        if (request != null)
        {
            request.Unload();
        }

        // Clearing request makes a pending LoadAsync stop at its request check. Stored position,
        // angles and active flag are kept, so a later Load reapplies them.
        request = null;
        mGameObject = null;
        mParent = null;
    }

    [Hotfix]
    public GameObject gameObject
    {
        get
        {
            return mGameObject;
        }
    }

    [Hotfix]
    public Vector3 position
    {
        set
        {
            mPosition = value;
            if (gameObject != null)
            {
                gameObject.transform.position = mPosition;
            }
        }
    }

    [Hotfix]
    public Vector3 eulerAngles
    {
        set
        {
            mEulerAngles = value;
            if (gameObject != null)
            {
                gameObject.transform.eulerAngles = mEulerAngles;
            }
        }
    }

    [Hotfix]
    public bool activeSelf
    {
        get
        {
            // Before instantiation the recorded flag is reported.
            if (mGameObject == null)
            {
                return active;
            }
            return mGameObject.activeSelf;
        }
    }
}
