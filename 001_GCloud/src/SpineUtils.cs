/*
 * Static helpers that attach a sprite to a named Spine slot, clear that slot, and empty the
 * SpriteAttachmentLoader's atlas cache.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules;

public class SpineUtils
{
    
    public static void AttachSpriteToSpine(SkeletonAnimation spine, Sprite sprite, string slotName, float spriteScale = 1f)
    {
        SpriteAttachmentLoader loader = new SpriteAttachmentLoader(sprite, Shader.Find("Sprites/Default"));
        RegionAttachment ra = loader.NewRegionAttachment(null, sprite.name, string.Empty);
        // A scale of 1 leaves the attachment as created.
        if (spriteScale != 1f)
        {
            ra.ScaleX = spriteScale;
            ra.ScaleY = spriteScale;
            ra.UpdateOffset();
        }
        // An unknown slotName makes FindSlot return null, and this assignment then throws.
        spine.skeleton.FindSlot(slotName).Attachment = ra;
        loader = null;
        ra = null;
    }
    
    public static void DettachSpriteFromSpine(SkeletonAnimation spine, string slotName)
    {
        spine.skeleton.FindSlot(slotName).Attachment = null;
    }

    /// <summary>
    /// 清除缓存
    /// </summary>
    public static void ClearAttachmentCache()
    {
        // The table is static, so clearing it affects every later attachment.
        SpriteAttachmentLoader.atlasTable.Clear();
    }
}
