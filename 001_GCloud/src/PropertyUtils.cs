/*
 * Turns a reward JSON object into localized text and puts the matching icon into an Image. GetText
 * keeps only the keys that PropertyNames lists. It sends Piece and ShotBirdProp to
 * AnalysisArrayRewardText, which reads a nested object of id to count. Every other key goes to
 * AnalysisText with an integer value. The parts are joined with the localized "and".
 * SetPropertyIcon is a coroutine because a Piece icon may have to wait for PuzzleAssets to load.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class PropertyUtils : MonoBehaviour
{
    /// <summary>
    /// 对传入的奖励包进行解析,并生成显示奖励的文字
    /// </summary>
    public static string GetText(JsonData json)
    {
        if (null == json) 
        { 
            return string.Empty; 
        }

        // Rebuilt on each call; Contains is a linear scan over the 20 keys.
        List<string> propNames = new List<string>(PropertyNames.GetPropertyNames());
        List<string> texts = new List<string>();

        foreach (string key in json.Keys)
        {
            if (!propNames.Contains(key)) { continue; }

            string text;
            switch (key)
            {
                case PropertyNames.Piece:
                    text = AnalysisArrayRewardText(JsonUtils.GetJson(json, key), Language.GetText("UI.actionBonus.Piece"));
                    break;
                case PropertyNames.ShotBirdProp:
                    text = AnalysisArrayRewardText(JsonUtils.GetJson(json, key), Language.GetText("UI.actionBonus.BirdProp"));
                    break;
                default:
                    // A missing or non-integer value falls back to 0, and it is still formatted.
                    text = AnalysisText(key, JsonUtils.GetInt(json, key, 0));
                    break;
            }
            
            // Empty parts are dropped; for example, a Piece object whose counts are all 0 adds
            // nothing.
            if (!string.IsNullOrEmpty(text))
            {
                texts.Add(text); 
            }
        }
        
        // Parts follow the JSON key order; for example, {"heart":2,"money":100} gives the heart
        // text, the localized "and", then the money text.
        return string.Join(Language.GetText("UI.actionBonus.and"), texts.ToArray());
    }

    /// <summary>
    /// 将传入的属性值按给定的字段解析为适当的字段
    /// </summary>
    private static string AnalysisText(string propName, int value)
    {
        // The localization key is built from the property name, so "heart" reads
        // "UI.actionBonus.heart" with the value in {0}.
        return string.Format(Language.GetText("UI.actionBonus." + propName), value);
    }

    private static string AnalysisArrayRewardText(JsonData json, string textFormat)
    {
        if (null != json && json.Count > 0 && !string.IsNullOrEmpty(textFormat))
        {
            List<string> texts = new List<string>();
            foreach (string key in json.Keys)
            {
                int num = JsonUtils.GetInt(json, key, 0);
                if (num > 0)
                {
                    // {0} is the count and {1} is the key parsed as an int; for example, {"3":2}
                    // formats with 2 and 3. A non-numeric key throws FormatException.
                    texts.Add(string.Format(textFormat, num, int.Parse(key)));
                }
            }
            if (texts.Count > 0)
            {
                return string.Join(Language.GetText("UI.actionBonus.and"), texts.ToArray());
            }
        }
        return string.Empty;
    }

    public static string PropertyName(string propertyKey)
    {
        return Global.userData.GetUserPropertyData(propertyKey).PropertyName;
    }

    /// <summary>
    /// What a paid property is for, as the shop describes it.
    /// </summary>
    public static string GetDescribe4Pay(string propertyKey)
    {
        return Global.userData.GetUserPropertyData(propertyKey).DescriptionForShop;
    }

    /// <summary>
    /// 设置图片
    /// </summary>
    public static IEnumerator SetPropertyIcon(Image iconImage, string propertyKey, int subItemKey = 0)
    {
        // A null propertyKey throws here.
        if (propertyKey.Equals(PropertyNames.Piece))
        {
            if (null == Global.assets.puzzle)
            {
                //开始去尝试下载拼图的东西
                iconImage.sprite = Global.assets.rewardAssets.get(PropertyNames.PowPic);
                iconImage.SetNativeSize();
                yield return PuzzleAssets.LoadPuzzleAssets();
                // Needed because LoadPuzzleAssets returns at once if another load is already
                // running, and Loading stays true until that load finishes.
                while (PuzzleAssets.Loading) { yield return null; }
            }    
            // subItemKey indexes the nine puzzle sprites, so it must be 0 to 8.
            iconImage.sprite = Global.assets.puzzle.Sprites[subItemKey];                      
        }
        else if (propertyKey.Equals(PropertyNames.ShotBirdProp))//打靶小鸟道具的特殊处理
        {
            // For example, subItemKey 4 looks up the sprite named "BirdProp_4".
            iconImage.sprite = Global.assets.rewardAssets.get(GetSpriteNameByBirdRewardKey(subItemKey));
        }
        else
        {
            iconImage.sprite = Global.assets.rewardAssets.get(propertyKey);
        }
        
        // Runs after the final sprite is set, so the placeholder size from the Piece branch is
        // replaced.
        iconImage.SetNativeSize();
    }

    public static Sprite GetSprite(string propertyKey)
    {
        return Global.assets.rewardAssets.get(propertyKey);
    }

    private static string GetSpriteNameByBirdRewardKey(int birdPropKey)
    {
        return string.Format("BirdProp_{0}", birdPropKey);
    }
}
