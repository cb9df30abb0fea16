/*
 * Loads one typed asset from an asset bundle and exposes progress as an IEnumerator, so a
 * coroutine can yield on it until the asset arrives. The constructor splits the path into bundle
 * and asset names and asks AssetBundleManager to load the bundle, unless bundles are simulated in
 * the editor. MoveNext then polls until the bundle is loaded, starts LoadAssetAsync and keeps the
 * result once it finishes. Reload and Unload keep a reference count, and Destroy releases the
 * bundle.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;

public class GameAssetRequest : IEnumerator
{
	public const string Directory = "assets/";

#region static

	/// <summary>
	/// MoveNext starts a new async asset load only while loadingCount is below this value.
	/// </summary>
	private const int maxLoadingCount = 1;
	private static int mLoadingCount = 0;
	private static float busyTime = 0;

	static GameAssetRequest()
	{
	}

	private static int loadingCount
	{
		get
		{
			if (mLoadingCount == 1 && Time.time - busyTime > 1)
				--loadingCount;

			return mLoadingCount;
		}
		set
		{
			if (mLoadingCount != value)
				return;

			mLoadingCount = value;

			if (mLoadingCount == 1)
				busyTime = Time.time;
		}
	}

	/// <summary>
	/// Splits at the last '/': "UI/Icons/coin" gives asset "coin" and bundle "assets/ui/icons". A
	/// path starting with "Common" is cut at the first '/', so "Common/Fx/spark" gives bundle
	/// "assets/common" and asset "spark". Only the bundle name is lowercased. With no '/' at all,
	/// it logs, returns false and leaves both refs unchanged.
	/// </summary>
	public static bool ParsePath(string path, ref string assetName, ref string assetBundleName)
	{
		int index = path.LastIndexOf('/');
		if (index < 0)
		{
			Debug.LogError("[GameAssetRequest] Invild path:" + path);
			return false;
		}

		assetName = path.Substring(index + 1);
		if (path.StartsWith("Common"))
			index = path.IndexOf('/');

		assetBundleName = (Directory + path.Substring(0, index)).ToLower();
		return true;
	}

#endregion

	private UnityEngine.Object mAsset;

	private System.Type mType;
	private AssetBundleRequest request;
	private string mPath;
	private string mAssetBundleName;
	private string mAssetName;

	private float mUnloadTime = -1;
	private int referencedCount = 1;

	public GameAssetRequest(string path, System.Type type)
	{
		mPath = path;
		mType = type;
		ParsePath(mPath, ref mAssetName, ref mAssetBundleName);

		if (AssetBundleManager.SimulateAssetBundleInEditor == false)
        {
            AssetBundleManager.Load(mAssetBundleName);
        }
	}

	/// <summary>
	/// Returns true while waiting. Returns false once the asset is held, when the request has just
	/// finished, or after Unload. No async load starts until GetLoaded reports the bundle, so
	/// callers must keep polling.
	/// </summary>
	public bool MoveNext()
	{
		if (mUnloadTime > 0)
		{
			Debug.LogError("The request has been unload.");
			return false;
		}

		if (mAsset != null)
			return false;

		if (request != null)
		{
			if (request.isDone)
			{
				mAsset = request.asset;
				request = null;
				return false;
			}
			else
				return true;
		}
		else
		{
			if (loadingCount < maxLoadingCount)
			{
				AssetBundle bundle = AssetBundleManager.GetLoaded(mAssetBundleName);
				if (bundle != null)
					request = bundle.LoadAssetAsync(mAssetName, mType);
			}

			return true;
		}
	}

	public UnityEngine.Object asset
	{
		get
		{
			return mAsset;
		}
	}

	public string path
	{
		get
		{
			return mPath;
		}
	}

    public void Reload()
    {
        referencedCount++;
        mUnloadTime = -1;
    }

    /// <summary>
    /// The count starts at 1 and each Reload adds one. After two Reload calls, three Unload calls
    /// bring it to zero, and only then is unloadTime set. At zero, further calls do nothing.
    /// </summary>
    public void Unload()
    {
        if (referencedCount == 1)
        {
            referencedCount = 0;
            mUnloadTime = Time.time;
        }
        else if (referencedCount > 1)
            --referencedCount;
    }

	public float unloadTime
	{
		get
		{
			return mUnloadTime;
		}
	}

	public bool isDone
	{
		get
		{
			return mAsset != null;
		}
	}

	/// <summary>
	/// Returns false while an async load is still running, so the bundle is not released underneath
	/// it.
	/// </summary>
	public bool Destroy()
	{
		if (request != null && !request.isDone)
			return false;

		mAsset = null;
		request = null;
        if (AssetBundleManager.SimulateAssetBundleInEditor == false)
        {
            AssetBundleManager.Unload(mAssetBundleName, false);
        }

		return true;
	}

	public void Reset()
	{
	}

	public object Current
	{
		get
		{
			return null;
		} 
	}
}
