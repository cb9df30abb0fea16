/*
 * Shows a fly-in popup for puzzle pieces, using a single instance that is reused. Init holds
 * Global.locked while it loads the prefab once and merges the piece counts from the hash into
 * data. It loads the puzzle assets if they are missing and registers their sprites as piece1 to
 * piece9, then calls Show. Keys such as "piece4" are parsed to a number from 1 to 9, which picks
 * the anchored position and the text. ShowInternel marks the puzzle's red point before the base
 * display runs. PieceShowEnable sets showEnable on an existing instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PieceFlyIntoActivityCenter : FlyIntoActivityCenterBase
{

    protected static PieceFlyIntoActivityCenter mInstance;
    protected static GameAssetRequest request;

    /// <summary>
    /// The hash is parsed as given, so every entry other than "sprite" must be a boxed int count.
    /// </summary>
    public static IEnumerator Init(Hashtable hash)
    {
        Global.locked = true;

        // 获取实例（只有一个实例）
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("PuzzleGet/UI_PuzzlePieceGet");
            yield return request;
            mInstance = GameObject.Instantiate(request.asset as GameObject).GetComponent<PieceFlyIntoActivityCenter>();
            mInstance.data = new FlyIntoActivityCenterData();
        }

        // 处理图片数据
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
    /// Does nothing before the first Init has created the instance.
    /// </summary>
    public static void PieceShowEnable(bool active)
    {
        if (mInstance != null)
        {
            mInstance.showEnable = active;
        }
    }

    /// <summary>
    /// 设置道具与图片（xml表获取图片）
    /// </summary>
    /// <param name="hs"></param>
    /// <returns></returns>
    protected override IEnumerator SetImageResource(Hashtable hs = null)
    {
        // 从xml表配置获取UI精灵
        if (Global.assets.puzzle == null)
        {
            // Puzzle assets load lazily on first need, so the sprites below are available.
            yield return PuzzleAssets.LoadPuzzleAssets();
        }
        // 批量添加Sprite
        string[] propNames = new string[9];
        for (int i = 0; i < 9; i++)
        {
            propNames[i] = "piece" + (i + 1);
        }
        // The sprites are named by index, so Sprites[i] becomes piece i+1; AddImage loops over
        // Sprites.Length, so more than nine sprites throws.
        data.AddImage(propNames, Global.assets.puzzle.Sprites);
    }

    protected override void InitImagePosition()
    {
        // The table is built once and kept for later shows.
        if (m_PiecePositionArray != null)
            return;
        m_PiecePositionArray = new Vector2[9];
        // Index is the piece number minus 1.
        m_PiecePositionArray[0] = new Vector2(12.4f, 6.7f);
        m_PiecePositionArray[1] = new Vector2(2f, -1.7f);
        m_PiecePositionArray[2] = new Vector2(-7f, 4.7f);
        m_PiecePositionArray[3] = new Vector2(-0.3f, 5.4f);
        m_PiecePositionArray[4] = new Vector2(0.6f, 5.4f);
        m_PiecePositionArray[5] = new Vector2(0.6f, 5.4f);
        m_PiecePositionArray[6] = new Vector2(13.5f, 5.4f);
        m_PiecePositionArray[7] = new Vector2(0.6f, 5.4f);
        m_PiecePositionArray[8] = new Vector2(-12, 5.4f);
    }

    protected override void GetImagePosition(string propertyName)
    {
        // Example: "piece3" gives 3, index 2, position (-7, 4.7); a key outside piece1 to piece9
        // throws.
        root.anchoredPosition = m_PiecePositionArray[PropertyToInt(propertyName) - 1];
    }

    protected override string GetContentString(string propertyName)
    {
        // The piece number is the format argument, so "piece7" fills the text with 7.
        return string.Format(Language.GetText("UI.Puzzle.PieceGet"), PropertyToInt(propertyName));
    }

    private int PropertyToInt(string propertyName)
    {
        // Strips "piece" and parses the rest; text that is not an integer throws FormatException.
        return int.Parse(propertyName.Replace("piece", string.Empty));
    }

    protected override void Release()
    {
        request.Unload();
    }

    //直接用原始大小
    protected override void SetImageSize(Image image)
    {
        if (image.sprite != null)
        {
            image.SetNativeSize();
        }
    }
    protected override void ShowInternel()
    {
        // The red point is marked before the base show logic runs.
        UIPuzzle.mPuzzleData.MarkRedPoint(PuzzleData.RedPointType.getPiece, true);
        base.ShowInternel();
    }
}
