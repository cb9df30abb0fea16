using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's head picture on an Image: a positive head id shows one of the built-in heads,
/// otherwise the picture at the url is downloaded and shown when it arrives.
/// </summary>
[RequireComponent(typeof(Image))]
public class HeadImage : MonoBehaviour
{
    // Built-in head shown while a picture downloads or when it fails.
    private const int DefaultHead = 27;

    private Image _image;
    private string _url;
    private Action _onLoaded;

    private Image image
    {
        get
        {
            if (_image == null)
                _image = GetComponent<Image>();
            return _image;
        }
    }

    public Sprite sprite
    {
        get { return image.sprite; }
        set { image.sprite = value; }
    }

    public void SetHead(int head, string url, Action onLoaded = null)
    {
        if (head > 0)
        {
            CancelDownload();
            sprite = Global.GetHead(head);
            if (onLoaded != null)
                onLoaded();
            return;
        }
        SetHead(url, onLoaded);
    }

    public void SetHead(string url, Action onLoaded = null)
    {
        CancelDownload();
        if (string.IsNullOrEmpty(url))
        {
            sprite = Global.GetHead(DefaultHead);
            if (onLoaded != null)
                onLoaded();
            return;
        }

        _url = url;
        _onLoaded = onLoaded;
        HeadImageDownload.instance.GetImageFromUrl(url, false, OnStartLoad, OnHeadLoaded);
    }

    private void CancelDownload()
    {
        HeadImageDownload.UnRegisterLoadedCallback(_url, OnHeadLoaded);
        _url = null;
        _onLoaded = null;
    }

    private void OnStartLoad()
    {
        sprite = Global.GetHead(DefaultHead);
    }

    private void OnHeadLoaded(Texture2D texture)
    {
        Action onLoaded = _onLoaded;
        _url = null;
        _onLoaded = null;
        if (texture != null)
            sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
        if (onLoaded != null)
            onLoaded();
    }

    private void OnDestroy()
    {
        HeadImageDownload.UnRegisterLoadedCallback(_url, OnHeadLoaded);
    }
}
