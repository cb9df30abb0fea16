/*
 * Fills a UI Image, or a RawImage when no Image is present, from a value found in a Hashtable
 * under the key in attr. That value can be a Sprite, a head/ path naming a built-in head sprite,
 * or a remote image URL. A remote URL is looked up first in a static in-memory cache of up to 100
 * textures shared by all instances. Next comes a PNG file cache on disk, keyed by the numeric id
 * in facebook.com URLs. Only then is the image downloaded, with the default head sprite shown
 * meanwhile. A round material is switched on or off depending on whether the sprite fills its
 * whole texture.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class ImgUtils : MonoBehaviour {

	public string url;//Image Url to load.


	public bool isFitImageSize;//Using the image size to fit Image Component

	public bool round;

	public string attr;
	private Image _img;
	public bool doNotCache = true;
    /// <summary>
    /// Age in days after which a disk-cached image is downloaded again.
    /// </summary>
    private double timeToChangeImg = 5;

    /// <summary>
    /// urls and textures are parallel lists: the same index holds a URL and its texture, with the
    /// oldest entry first.
    /// </summary>
    static int maxSize = 100;
    static List<string> urls = new List<string>();
    static List<Texture2D> textures = new List<Texture2D>();
	
	static string cacheDir = "img_cache/";
	private Image img
	{
		get{
			if(this.gameObject != null && _img == null)
			{
				_img = this.gameObject.GetComponent<Image>();
			}
			return _img;
		}
	}

	void Start()
	{
		// Trims stray whitespace so that url and attr match keys and prefixes exactly. Both must
		// be non-null at this point.
		url = url.Trim();
		attr = attr.Trim();
	}

	private void setSyncImg(string url)
	{
		if (string.IsNullOrEmpty(url))
			return;

        Texture2D tex = GetTexture(url);

        if (tex != null)
		{
            ImageLoadFinished(tex);
			return;
		}

        // The disk copy is used only for facebook.com ids, never for the user's own head URL, and
        // only while it is under timeToChangeImg days old. For example, a file written six days
        // ago is out of date and is fetched again.
        string fbid = GetFBIdFromUrl(url);
        if (!String.IsNullOrEmpty(fbid) && Global.userData.headUrl != url && System.IO.File.Exists(GetCacheFilePath() + fbid + ".png"))
        {
                    DateTime imgLastWriteTime = FileEx.GetLastWriteTime(GetCacheFilePath() + fbid + ".png");
                    bool isImgOutDated = DateTime.Compare(DateTime.Now, imgLastWriteTime.AddDays(timeToChangeImg)) > 0;
                    if (!isImgOutDated)
                    {
                        CoroutineProxy.Start(loadFromFile(fbid));
                        return;
                    }        
        }
        //set default       
        if (img != null)
        {
            if(round)
                img.material = null;
            img.sprite = Global.GetHead(27);
        }

		CoroutineProxy.Start(LoadWithWWW(url));
	}

	public void updateData(Hashtable data)
	{
        var imageSetting = base.gameObject.GetComponent<Image>();
        RawImage rawImage = null;
        if (imageSetting == null)
        {
            rawImage = base.gameObject.GetComponent<RawImage>();
        }

		// An optional bool stored under attr + "_display" shows or hides the component.
		if(data.ContainsKey(attr + "_display"))
		{
            if (imageSetting != null)
            {
                imageSetting.enabled = (bool)data[attr + "_display"];
            }
            else
            {
                rawImage.enabled = (bool)data[attr + "_display"];
            }
		}

        if (data.ContainsKey(attr))
        {
            if (data[attr].GetType() == typeof(Sprite))
            {
                Sprite sp = (Sprite)data[attr];
                if (imageSetting != null)
                {
                    // The round material is added only to sprites that cover their whole texture.
                    // It is removed from sprites cut from part of a texture.
                    bool isNormalUV = IsNormalUV(sp);
                    if (IsUsingRoundMaterial() && !isNormalUV)
                    {
                        imageSetting.material = null;
                    }
                    else if (round && !IsUsingRoundMaterial() && isNormalUV)
                    {
                        imageSetting.material = Global.assets.headMat;
                    }
                    imageSetting.sprite = sp;
                }
                else
                {
                    rawImage.texture = sp.texture;
                }
                if (sp != null && isFitImageSize)
                {
                    this.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(sp.rect.width, sp.rect.height);
                }
            }
            else if (data[attr].GetType() == typeof(string))
            {
                string url = (string)data[attr];
                string lower = url.ToLower();

                if (url.StartsWith("http://") || url.StartsWith("https://"))
                {
                    this.url = url;
                    setSyncImg(url);
                }
                else
                {
                    Sprite sp = null;
                    bool isDefaultSprite = false;

                    //for example: head/1
                    if (lower.StartsWith("head/"))
                    {
                        // The number after the five-character prefix picks the head, so "head/3"
                        // gives Global.GetHead(3). Any other string that is not a URL gets the
                        // default head.
                        sp = Global.GetHead(int.Parse(url.Substring(5)));
                    }
                    else
                    {
                        isDefaultSprite = true;
                        sp = Global.GetHead(27);
                    }
                    if (sp != null)
                    {
                        if (round && imageSetting != null)
                        {
                            // A string that is not a head/ path always fell back to the default
                            // sprite here, so its material is cleared. A head/ sprite only loses a
                            // material whose name contains Head.
                            if (!lower.StartsWith("head/"))
                            {
                                if (!IsUsingRoundMaterial() && !isDefaultSprite)
                                {
                                    imageSetting.material = Global.assets.headMat;
                                }
                                else
                                {
                                    imageSetting.material = null;
                                }
                            }
                            else
                            {
                                //set material to null, reset by shader graph. for example: item image
                                if (imageSetting.material.ToString().Contains(("Head")))
                                {
                                    imageSetting.material = null;                                   
                                }
                            }
                        }                       
                        if (imageSetting != null)
                        {

                            imageSetting.sprite = sp;
                        }
                        else
                        {
                            rawImage.texture = sp.texture;
                        }
                    }
                }
            }
        }
    }

    private bool IsUsingRoundMaterial()
    {
        // A material counts as the round one when its name, taken from ToString, contains "Head".
        if (img.material.ToString().Contains(("Head")))
        {
            return true;
        }
        return false;
    }

	public void updateImage(Hashtable ht)
	{
		if(attr.Length > 0 && ht.ContainsKey(attr))
			setSyncImg(ht[attr].ToString());
	}

	private static bool isFBHead(string url)
	{
		return url.Contains("facebook.com");
	}

	IEnumerator LoadWithWWW(string url)
	{
		var www = new WWW(url);
		yield return www;
		// Only a successful response whose Content-Type is image/png or image/jpeg is shown. For
		// example, "image/jpeg" splits into "image" and "jpeg". Any other response is ignored, and
		// the default sprite stays in place.
		if(string.IsNullOrEmpty(www.error))
		{
			var contentType = www.responseHeaders[ "CONTENT-TYPE" ];
			string[] contents = contentType.Split('/');
			if(contents[0] == "image")
			{
				if(contents[1].ToLower() == "png" || contents[1].ToLower() == "jpeg")
				{
                    Texture2D tex = www.texture;
                    ImageLoadFinished(tex);
                   
                    // The user's own head skips the disk cache and goes only into the memory
                    // cache.
                    if (url != Global.userData.headUrl )
                    {
                        SaveImgToLocal(tex, url);
                    }
                    else
                    {
                        AddTexture(url, www.texture);
                    }

					
                }
			}
		}
	}

    private void ImageLoadFinished(Texture2D image)
    {
        // this == null is true once the component has been destroyed while the download ran, so a
        // late result is dropped.
        if (this == null || image == null)
            return;
        if (img == null)
        {
            RawImage rawImage = this.gameObject.GetComponent<RawImage>();
            if (rawImage != null)
                rawImage.texture = image;
            return;
        }

        RectTransform rectT = this.gameObject.GetComponent<RectTransform>();
        if (rectT == null)
        {
            Debug.LogError(string.Format("NullReference. rectT:{0}", rectT == null));
            return;
        }		
        Rect rec = new Rect(0, 0, image.width, image.height);
        if( round && !IsUsingRoundMaterial())
		{
            img.material = Global.assets.headMat;
        }
		// The sprite covers the whole texture, for example a 128 by 128 rect, and takes its pivot
		// from the RectTransform.
		img.sprite = Sprite.Create (image, rec, rectT.pivot);
    }

    public bool IsNormalUV(Sprite sp)
    {
        // A sprite counts as normal when no UV coordinate lies strictly between 0 and 1, meaning
        // it uses the whole texture. An atlas sprite with u=0.25 is not normal. A null sprite
        // counts as normal.
        bool isNormalUV = true;
        Vector2[] uvItems = sp != null ? sp.uv : null;
        if (uvItems != null)
        {
            for (int i = 0, imax = uvItems.Length; i < imax; ++i)
            {
                if ((uvItems[i].x > 0.0f && uvItems[i].x < 1.0f) || (uvItems[i].y > 0.0f && uvItems[i].y < 1.0f))
                {
                    isNormalUV = false;
                }
            }
        }
        return isNormalUV;
    }

	private void SetWithDefaultImg(Sprite sp)
	{
		img.material = null;
		img.sprite = sp;
	}

	public void RoundImage(UserImageType imgType)
	{
		// Facebook images get the round material and System images lose it, in both cases only
		// when round is set.
		switch(imgType)
		{
		case UserImageType.Facebook :	
			if(round && !IsUsingRoundMaterial())
			{
				img.material = Global.assets.headMat;
			}
			break;
		case UserImageType.System :
			if(round && IsUsingRoundMaterial())
			{
				img.material = null;
			}
			break;
		}
	}
	
	IEnumerator loadFromFile(string fbid)
	{
		string filePath = "File:" + GetCacheFilePath() + fbid + ".png";
		var www_cache = new WWW(filePath);
		yield return www_cache;
        ImageLoadFinished(www_cache.texture);
	}
	
	private void SaveImgToLocal(Texture2D texture, string url)
	{
        if (this == null)
            return;
		// The disk copy is skipped when doNotCache is set, when running in the editor, or when the
		// URL has no facebook id. The texture still enters the memory cache in every case.
		if(!doNotCache && !Application.isEditor)
		{
			string fbid = GetFBIdFromUrl(url);
			if(!string.IsNullOrEmpty(fbid))
			{
				string cachePath = GetCacheFilePath() + fbid + ".png";
				FileEx.WriteAllBytes(cachePath, texture.EncodeToPNG());
			}
		}
		AddTexture(url, texture);
	}
	
	static private string GetCacheFilePath()
	{
		return Application.persistentDataPath + "/" + cacheDir;
	}
	
	static private string GetFBIdFromUrl(string url)
	{
		string fbid = string.Empty;
		// Takes the digits between facebook.com/ and the next slash, so
		// .../facebook.com/12345/picture gives 12345. When nothing matches, the result is an empty
		// string.
		Regex regex = new Regex(@"facebook.com/(?<fbid>\d+)/");
		Match match = regex.Match(url);
		if(match.Success)
		{
			fbid = match.Groups["fbid"].Value;
		}
		return fbid;
	}

    static void AddTexture(string url, Texture2D texture)
    {
        // Duplicate URLs are ignored, so an existing entry keeps its place and its texture.
        if (string.IsNullOrEmpty(url) || texture == null || urls.Contains(url))
            return;

        // At 100 entries the oldest pair is dropped before the new one is added, giving first-in,
        // first-out eviction.
        if (urls.Count >= maxSize)
        {
            urls.RemoveAt(0);
            textures.RemoveAt(0);
        }
        urls.Add(url);
        textures.Add(texture);
    }

    static Texture2D GetTexture(string url)
    {
        int index = urls.IndexOf(url);
        if (index >= 0)
        {
            return textures[index];
        }
        return null;
    }

}
