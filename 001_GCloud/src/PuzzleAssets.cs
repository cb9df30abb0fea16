/*
 * Loads the nine puzzle sprites once from UIPuzzle's asset bundle into Global.assets.puzzle. The
 * static Loading flag tells callers that a load is in progress.
 */
using UnityEngine;
using System.Collections;

public class PuzzleAssets
{
    //用来存放与拼图相关的内容
    public Sprite[] Sprites = new Sprite[9];
    public static bool Loading = false;

    private static PuzzleAssets s_instance = null;

    public static IEnumerator LoadPuzzleAssets()
    {
        // An existing result or a load already running ends this call immediately.
        if (Global.assets.puzzle != null || Loading)
        {
            yield break;
        }
        else
        {
            Loading = true;
            s_instance = new PuzzleAssets();
        }
        
        //等待拼图资源加载完成
        while (UIPuzzle.mPuzzleData == null || null == UIPuzzle.mPuzzleData.assetbundle) { yield return null; }

        //开始替换拼图中的图片
        for (int i = 0; i < 9; ++i)
        {
            // Bundle assets named "1" to "9" fill indices 0 to 8.
            s_instance.Sprites[i] = UIPuzzle.mPuzzleData.assetbundle.LoadAsset<Sprite>((i + 1).ToString());
        }
        Global.assets.puzzle = s_instance;
        //卸载
        AssetBundleManager.Unload(UIPuzzle.mPuzzleData.assetbundle.name, false);

        Loading = false;
    }
}
