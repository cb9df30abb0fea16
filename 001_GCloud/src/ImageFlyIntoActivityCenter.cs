/*
 * Shows a fly-in popup for a generic reward item, using a single instance that is reused. The Init
 * coroutine holds Global.locked while it loads and instantiates the prefab on first use. It then
 * swaps the hash's "sprite" name for the real sprite from the reward assets and merges the counts
 * into data. Next it registers that sprite under the item name found in the hash, then calls Show.
 * OnGainShotBird builds such a hash for "snowBall". The position hooks do nothing, and images keep
 * their native size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 通用道具获得飞入活动中心：（从道具位置飞入IA中心,传参比如：道具，数量）
/// </summary>
public class ImageFlyIntoActivityCenter : FlyIntoActivityCenterBase
{
    /// <summary>
    /// Created on the first Init and reused by every later call.
    /// </summary>
    protected static ImageFlyIntoActivityCenter mInstance;
    /// <summary>
    /// Kept so Release can unload the prefab loaded in Init.
    /// </summary>
    protected static GameAssetRequest request;

    public static IEnumerator Init(Hashtable hash)
    {
        // The lock stays set across the yields below and is cleared only after Show.
        Global.locked = true;

        // 获取实例（只有一个实例）
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("PuzzleGet/UI_ImageFlyIntoActivityCenter");
            yield return request;
            mInstance = GameObject.Instantiate(request.asset as GameObject).GetComponent<ImageFlyIntoActivityCenter>();
            mInstance.data = new FlyIntoActivityCenterData();
        }

        // 处理图片数据
        hash["sprite"] = Global.assets.rewardAssets.get((string)hash["sprite"]);
        if (mInstance.data.Parse(hash))
        {
            // 设置资源
            yield return mInstance.SetImageResource(hash);
            // 显示
            mInstance.Show();
        }

        Global.locked = false;
    }

    /// <summary>
    /// 设置道具与图片（xml表获取图片）
    /// </summary>
    /// <param name="hs"></param>
    /// <returns></returns>
    protected override IEnumerator SetImageResource(Hashtable hs = null)
    {
        // 从xml表配置获取UI精灵
        string[] propNames = new string[] { GetPropertyName(hs) };
        Sprite[] Sprites = new Sprite[] { (Sprite)hs["sprite"] };
        data.AddImage(propNames, Sprites);
        yield return null;
    }

    /// <summary>
    /// 从传过来的数据中获取道具名字
    /// </summary>
    /// <returns></returns>
    string GetPropertyName(Hashtable hs)
    {
        string punkname = string.Empty;
        // The first name in this list that has a value in the hash wins, so the list order picks
        // the item when several are present.
        string[] punkList = PropertyNames.GetPropertyNames();

        for (int i = 0; i < punkList.Length; i++)
        {
            if (hs[punkList[i]] != null)
            {
                punkname = punkList[i];
                break;
            }
        }
        if (string.IsNullOrEmpty(punkname))
        {
            Debug.LogError("道具名字为空！");
        }
        return punkname;
    }

    protected override string GetContentString(string key)
    {
        switch (key)
        {
            // Only snowBall gets localized text; other keys are shown as the raw key.
            case "snowBall":
                return Language.GetText("AngryBird.main.gainShotBird");
            default:
                return key;
        }
    }

    public static void OnGainShotBird(int count)
    {
        Hashtable hs = new Hashtable();
        hs["snowBall"] = count;
        hs["sprite"] = "snowBall";
        // Example: OnGainShotBird(3) builds {snowBall: 3, sprite: "snowBall"}; Init resolves the
        // sprite by that name and adds 3 to the snowBall total.
        CoroutineProxy.Start(ImageFlyIntoActivityCenter.Init(hs));
    }


    protected override void Release()
    {
        // request is static, so this unloads the prefab request shared by the single instance.
        request.Unload();
    }
    protected override void InitImagePosition()
    {

    }

    protected override void GetImagePosition(string propertyName)
    {

    }

    /// <summary>
    /// 直接用原始大小,数据表里添加尺寸
    /// </summary>
    /// <param name="image"></param>
    protected override void SetImageSize(Image image)
    {
        // Without a sprite the image size is left unchanged.
        if (image.sprite!=null)
        {
            image.SetNativeSize();
        }
    }
}
