using System.Collections;
using UnityEngine;

/// <summary>
/// One asynchronous asset bundle load handed out by AssetBundleLoader, which fills in progress,
/// the bundle and any error each frame. Yield it to wait until it is done.
/// </summary>
public class AssetBundleOperation : IEnumerator
{
    public string assetBundleName { get; private set; }
    public float progress { get; set; }
    public AssetBundle assetBundle { get; set; }
    public string error { get; set; }

    public AssetBundleOperation(string assetBundleName)
    {
        this.assetBundleName = assetBundleName;
    }

    /// <summary>
    /// Done once the bundle and its dependencies are loaded, or the load failed.
    /// </summary>
    public bool isDone
    {
        get { return progress >= 1f || !string.IsNullOrEmpty(error); }
    }

    public object Current
    {
        get { return null; }
    }

    public bool MoveNext()
    {
        return !isDone;
    }

    public void Reset()
    {
    }
}
