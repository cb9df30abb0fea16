/*
 * Picks pet or prop icon sprites by a ConfirmMsgType value or by a numeric sprite name; values of
 * 100 and above select the prop array.
 */
using UnityEngine;

using System;

public class PetAndPropSpriteAssets:MonoBehaviour
{
    public Sprite[] petIconSprites;
    public Sprite[] propIconSprites;

    public Sprite GetSprite(ConfirmMsgType type)
    {
        int temp = (int)type;
        //道具图片索引从100起
        return (temp >= 100) ? propIconSprites[temp % 100] : petIconSprites[temp];
    }

    public Sprite GetSpriteByName(string spriteName)
    {
        // int.Parse throws on a name that isn't numeric; the name must then match a sprite's name
        // exactly.
        return GetSpriteByName(int.Parse(spriteName) >= 100 ? propIconSprites : petIconSprites, spriteName);
    }

    private Sprite GetSpriteByName(Sprite[] sprites, string spriteName)
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            if (null == sprites[i]) continue;
            if (string.Equals(sprites[i].name, spriteName))
            {
                return sprites[i];
            }
        }

        return null;
    }
}
