using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads players' head pictures by url, one download per url at a time, and keeps them for
/// the session. Everyone waiting for a url is called back when it arrives (null on failure).
/// </summary>
public class HeadImageDownload : MonoSingleton<HeadImageDownload>
{
    public delegate void OnIconLoaded(Texture2D texture);

    private static Dictionary<string, OnIconLoaded> s_callbacks = new Dictionary<string, OnIconLoaded>();
    private Dictionary<string, Texture2D> _textures = new Dictionary<string, Texture2D>();

    public static HeadImageDownload instance
    {
        get { return Instance; }
    }

    /// <summary>
    /// A kept picture is handed over at once unless refresh asks for a new download; onStart runs
    /// when a download has to be waited for.
    /// </summary>
    public void GetImageFromUrl(string url, bool refresh, Action onStart, OnIconLoaded onLoaded)
    {
        Texture2D texture;
        if (!refresh && _textures.TryGetValue(url, out texture))
        {
            if (onLoaded != null)
                onLoaded(texture);
            return;
        }

        if (onStart != null)
            onStart();

        OnIconLoaded waiting;
        bool isLoading = s_callbacks.TryGetValue(url, out waiting);
        s_callbacks[url] = waiting + onLoaded;
        if (!isLoading)
            StartCoroutine(Download(url));
    }

    public static void UnRegisterLoadedCallback(string url, OnIconLoaded onLoaded)
    {
        OnIconLoaded waiting;
        if (url != null && s_callbacks.TryGetValue(url, out waiting))
            s_callbacks[url] = waiting - onLoaded;
    }

    private IEnumerator Download(string url)
    {
        WWW www = new WWW(url);
        yield return www;

        Texture2D texture = null;
        if (string.IsNullOrEmpty(www.error))
        {
            texture = www.texture;
            _textures[url] = texture;
        }
        else
        {
            Debug.LogError("Head image download failed: ", url, " ", www.error);
        }
        www.Dispose();

        OnIconLoaded waiting;
        s_callbacks.TryGetValue(url, out waiting);
        s_callbacks.Remove(url);
        if (waiting != null)
            waiting(texture);
    }
}
