using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Resource patches: asset bundles the server lists for download, kept under the persistent data
/// path by the md5 of their content. The patches on disk are opened at start, and Load looks an
/// asset up in them by name.
/// </summary>
public class ResourcePatchMgr : MonoSingleton<ResourcePatchMgr>
{
    private List<AssetBundle> _bundles = new List<AssetBundle>();

    /// <summary>
    /// Files of the running download; 0 while nothing is downloading.
    /// </summary>
    public int TotalDownloadCount { get; private set; }

    public float PatchDownloadProgress { get; private set; }

    private static string PatchFolder
    {
        get { return Path.Combine(Application.persistentDataPath, "patch"); }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        if (!Directory.Exists(PatchFolder))
            return;
        foreach (string file in Directory.GetFiles(PatchFolder))
            OpenPatch(file);
    }

    private void OpenPatch(string file)
    {
        AssetBundle bundle = AssetBundle.LoadFromFile(file);
        if (bundle != null)
            _bundles.Add(bundle);
    }

    public bool IsPatchDownloaded(string md5)
    {
        return File.Exists(Path.Combine(PatchFolder, md5));
    }

    public void DownloadPatchList(List<ResourcePatchNode> list, Action onFinish)
    {
        StartCoroutine(Download(list, onFinish));
    }

    private IEnumerator Download(List<ResourcePatchNode> list, Action onFinish)
    {
        Directory.CreateDirectory(PatchFolder);
        TotalDownloadCount = list.Count;
        int doneCount = 0;
        foreach (ResourcePatchNode node in list)
        {
            WWW www = new WWW(node.url);
            while (!www.isDone)
            {
                PatchDownloadProgress = (doneCount + www.progress) / TotalDownloadCount;
                yield return null;
            }

            // A file that failed or does not match its md5 is left out and fetched again next time.
            byte[] bytes = string.IsNullOrEmpty(www.error) ? www.bytes : null;
            if (bytes != null && Utils.BytesToMD5(bytes) == node.md5.ToLower())
            {
                string path = Path.Combine(PatchFolder, node.md5);
                File.WriteAllBytes(path, bytes);
                OpenPatch(path);
            }
            else
            {
                Debug.LogError("Resource patch download failed: ", node.url, " ", www.error);
            }
            www.Dispose();
            PatchDownloadProgress = (float)++doneCount / TotalDownloadCount;
        }
        TotalDownloadCount = 0;
        if (onFinish != null)
            onFinish();
    }

    /// <summary>
    /// The asset of that name from the patches, newest patch first; null when none has it.
    /// </summary>
    public UnityEngine.Object Load(string assetName)
    {
        for (int i = _bundles.Count - 1; i >= 0; --i)
        {
            if (_bundles[i].Contains(assetName))
                return _bundles[i].LoadAsset(assetName);
        }
        return null;
    }

    public void UnLoad(UnityEngine.Object asset)
    {
        Resources.UnloadAsset(asset);
    }
}
