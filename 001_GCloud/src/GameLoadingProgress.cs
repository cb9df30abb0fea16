/*
 * Combines five loading stages into one overall progress value for a loading HUD. Each stage keeps
 * its own 0-1 progress, and CurProgress sums each stage multiplied by its fixed weight.
 * SetSubProgress stores a stage value and raises a change flag, which the reader clears with
 * ResetUpdateFlag after refreshing, so only real changes trigger redraws.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameLoadingProgress
{
    //基础的资源加载分为以下几类，分类为串行执行
    //这一版本保证串行执行即每一个类别进度加载完才会接着下一类的加载，以后改版再优化为并行
    public const int Scene = 0;
    public const int Initialize = 1;
    public const int Login = 2;
    public const int AssetBundle = 3;
    public const int AssetBundleInitialize = 4;
    //------------------------------------------------
    //每个基础资源技术加载进度在总进度中的比重,总和1
    private Dictionary<int, float> _subProgressWeightDict;
    //每个基础资源的加载进度
    private Dictionary<int, float> _subProgressDict;
    //记录加载进度是否发生过改变————为了优化HUD刷新
    private bool _isAnyUpdate;

    public GameLoadingProgress()
    {
        // The weights add up to 1, so all stages at 1 give a total of 1.
        _subProgressWeightDict = new Dictionary<int, float>()
        {
            {Scene,0.15f},
            {Initialize,0.15f},
            {Login,0.2f},
            {AssetBundle,0.3f},
            {AssetBundleInitialize,0.2f},
        };

        _subProgressDict = new Dictionary<int, float>()
        {
            { Scene, 0f},
            { Initialize, 0f},
            { Login, 0f},
            { AssetBundle, 0f},
            { AssetBundleInitialize, 0f},
        };

    }

    //标记加载信息是否有发生改变
    public bool IsAnyUpdate
    {
        get { return _isAnyUpdate; }
    }

    //计算当前的总进度
    public float CurProgress
    {
        get
        {
            var total = 0f;
            for (var i = 0; i <= 4; i++)
            {
                // Example: Scene at 1 and Initialize at 0.5 give 0.15 + 0.075 = 0.225.
                total += _subProgressDict[i] * _subProgressWeightDict[i];
            }
            return Mathf.Clamp01(total);
        }
    }
    public void ResetUpdateFlag()
    {
        _isAnyUpdate = false;
    }
    //设置对应的进度情况
    public void SetSubProgress(int subType, float progress)
    {
        // A subType that is not one of the five constants throws KeyNotFoundException here.
        var currentProgress = _subProgressDict[subType];
        // Skipping near-equal values keeps repeated identical reports from setting the update
        // flag.
        if (Mathf.Approximately(currentProgress, progress))
        {
            return;
        }
        // The value replaces the stored progress, so callers pass the absolute progress;
        // the result stays within 0-1.
        _subProgressDict[subType] = Mathf.Clamp(progress, 0, 1);
        _isAnyUpdate = true;
    }
}
