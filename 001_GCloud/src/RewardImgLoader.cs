/*
 * Coroutine that loads a reward sprite from Common/RewardAssets/ plus the given name. It returns
 * the result through static SpriteLoaded, read after yielding on Load; a missing asset logs an
 * error and leaves it null.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class RewardImgLoader
{
    private static string ImgPathPreffix = "Common/RewardAssets/";
    public static Sprite SpriteLoaded;

    public static IEnumerator Load(string rewardName)
    {
        GameAssetRequest req = GameAssets.LoadAsync<Sprite>(string.Format("{0}{1}", ImgPathPreffix, rewardName));
        yield return req;
        if (req.asset == null)
        {
            Debug.LogError("the thing you want to load is null:" + rewardName);
            SpriteLoaded = null;
        }
        else
        {
            SpriteLoaded = req.asset as Sprite;
            yield break;
        }
    }
}
