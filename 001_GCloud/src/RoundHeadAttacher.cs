/*
 * Puts a head picture into a Spine skeleton slot. A positive headId uses a built-in head sprite.
 * Any other headId downloads the picture from a URL, shows built-in head 27 while loading, and
 * draws the downloaded texture through the mask shader. The url field remembers which download
 * callback to unregister when the head changes or the object is destroyed.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using Spine.Unity.Modules;


public class RoundHeadAttacher : MonoBehaviour
{
    public Texture mask;
    public Shader maskShader;

    [SpineSlot]
    public string slot;

    private string url = null;

    public void Attach(Sprite sprite, bool needMask)
    {
        SkeletonAnimation spine = GetComponent<SkeletonAnimation>();
        SpriteAttachmentLoader loader = new SpriteAttachmentLoader(sprite, needMask ? maskShader : Shader.Find("Sprites/Default"));
        RegionAttachment ra = loader.NewRegionAttachment(null, sprite.name, string.Empty);
        if (needMask) 
        {
            Texture2D textrue = sprite.texture;
            // Masked textures outside 98 to 110 pixels wide are scaled to 103 pixels; for example,
            // 206 wide gives a scale of 0.5.
            if (textrue.width > 110 || textrue.width < 98)
            {
                float scale = 103 / (float)textrue.width;
                ra.ScaleX = scale;
                ra.ScaleY = scale;
                ra.UpdateOffset();
            }
        }

        AtlasRegion region = ra.RendererObject as AtlasRegion;
        Material material = region.page.rendererObject as Material;
        if (needMask)
        {
            // The mask texture is set on the material of the atlas page that the loader created
            // for this attachment.
            material.SetTexture("_Mask", mask);
        }

        spine.skeleton.FindSlot(slot).Attachment = ra;
        loader = null;
        ra = null;
    }

    // headId 大于0为系统头像，反之为自定义头像
    public void SetHead(int headId, string url)
    {
        // Drops the callback for the previous URL, so an earlier download cannot replace the new
        // head.
        HeadImageDownload.UnRegisterLoadedCallback(this.url, OnHeadLoaded);
        if (headId > 0)
        {
            Attach(Global.GetHead(headId), false);
        }
        else
        {
            this.url = url;
            // Unregisters before registering, so the same URL does not get OnHeadLoaded twice.
            HeadImageDownload.UnRegisterLoadedCallback(url, OnHeadLoaded);
            HeadImageDownload.instance.GetImageFromUrl(url, false, OnStartLoad, OnHeadLoaded);
        }
    }
	
	void OnDestroy()
    {
        HeadImageDownload.UnRegisterLoadedCallback(url, OnHeadLoaded);
    }
    
    /// <summary>
    /// Clears the static SpriteAttachmentLoader cache that every attachment shares, not just this
    /// head's entries.
    /// </summary>
    void OnDisable()
    {
        // 当头像界面被关闭时，清除缓存       
        SpineUtils.ClearAttachmentCache();
    }

    void OnStartLoad()
    {
        Attach(Global.GetHead(27), false);
    }

    private void OnHeadLoaded(Texture2D texture)
    {
        if (null == texture) return;
        Rect r = new Rect(0, 0, texture.width, texture.height);
        // The sprite covers the whole texture with a centred pivot.
        Sprite sprite = Sprite.Create(texture, r, Vector2.one * 0.5f);
        Attach(sprite, true);
    }
}
