/*
 * Groups wheel text components so callers reach them by position. The indexer range-checks access
 * to txts, and GetPos uses it to find a text's parent transform. The first two Init overloads copy
 * data into txts pairwise.
 */
using UnityEngine;

/// <summary>
/// 滚轮动态文本类，将WheelLocalizationText类聚合在一起，外部一般调用本类而不直接调用WheelLocalizationText类
/// </summary>
public class WheelDynamicTexts : MonoBehaviour {
    private WheelLocalizationText[] _txts;
    public WheelLocalizationText[] txts;

    /// <summary>
    /// Out-of-range indices log an error and return null instead of throwing; index 5 with 5 texts
    /// gives null.
    /// </summary>
    public WheelLocalizationText this[int index] {
        get {
            if (index < 0 || index >= txts.Length) {
                Debug.LogError("get wheelDynamicText out of range");
                return null;
            }

            return txts[index];
        }
    }

    public Transform GetPos(int index) {
        WheelLocalizationText txt = this[index];
        if (txt == null) {
            return null;
        }

        // The parent transform serves as the text's position.
        return txt.transform.parent;
    }

    /// <summary>
    /// 初始化文本
    /// </summary>
    /// <param name="datas">会根据滚轮数据初始化文本内容</param>
    public void Init(WheelItem[] datas) {
        // Stops at the shorter array, so 8 items and 6 texts fill only the first 6.
        int loopNum = Mathf.Min(datas.Length, txts.Length);
        for (int i = 0; i < loopNum; i++) {
            txts[i].SetContent(datas[i]);
        }
    }

    public void Init(SuperWheelItemData[] datas) {
        int loopNum = Mathf.Min(datas.Length, txts.Length);
        for (int i = 0; i < loopNum; i++) {
            txts[i].SetContent(datas[i]);
        }
    }

    /// <summary>
    /// 赌注解锁界面使用
    /// </summary>
    public void Init(BetItemData[] datas, WheelLocalizationText[] texts) {
        // Fills the passed texts rather than txts.
        int loopNum = Mathf.Min(Global.wheelData.items.Length, texts.Length);
        for (int i = 0; i < loopNum; i++) {
            texts[i].SetContent(datas[i]);
        }
    }
}
