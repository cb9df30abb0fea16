/*
 * Shows the puzzle detail pop-up, which lists localized rule rows quoting the current puzzle's
 * money and minTili-maxTili ranges, plus a reward summary. On first use, the static Show loads the
 * row prefab and then the panel prefab. Each show builds the rows from a pool, and Hide recycles
 * them after the pop-up closes. OnDestroy unloads both assets and clears the singleton, so the
 * next Show loads them again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
/// <summary>
/// 谜题详情页
/// </summary>
public class UIPuzzleDetail : MonoBehaviour {
    /// <summary>
    /// 单例对象
    /// </summary>
    public static UIPuzzleDetail mInstance;
    /// <summary>
    /// Index 0 holds the row prefab request and index 1 the panel request; OnDestroy clears the
    /// list so these indices stay valid on the next load.
    /// </summary>
    static List<GameAssetRequest> request = new List<GameAssetRequest>();
    /// <summary>
    /// 弹出框对象
    /// </summary>
    public Popup pop;

    /// <summary>
    /// 列表根节点
    /// </summary>
    public GameObject list;
    
    public UIPuzzleDetailReward detailReward;

    static GameObject item;

    ObjectPool objPool;

    static IEnumerator Initialize()
    {
        if (mInstance == null)
        {
            request.Add(GameAssets.LoadAsync<GameObject>("Puzzle/UI_Puzzle_DetailItem"));
            yield return request[0];
            // item must be set before the panel is instantiated, because the panel's Awake builds
            // its pool from it.
            item = request[0].asset as GameObject;
            request.Add(GameAssets.LoadAsync<GameObject>("Puzzle/UI_PuzzleDetail"));
            yield return request[1];
            mInstance = Instantiate<GameObject>(request[1].asset as GameObject).GetComponent<UIPuzzleDetail>();
        }
    }
    void Awake()
    {
        objPool = new ObjectPool(item, 4, true);
    }

    /// <summary>
    /// 显示详情界面
    /// </summary>
    public static void Show()
    {
        CoroutineProxy.Start(_Show());
    }
    static IEnumerator _Show()
    {
        if (mInstance == null)
        {
            yield return Initialize();
        }
        yield return mInstance.ShowPanel();
    }

    IEnumerator ShowPanel()
    {
        BackInfo info = new BackInfo(mInstance.name);
        info.close = Hide;
        EventCenter.Invoke("WindowChange", info);

        // Adds a row for each of the keys UI.Puzzle.Detail0, UI.Puzzle.Detail1 and so on, stopping
        // at the first missing key.
        for (int i = 0; Language.ContainsKey(string.Format("UI.Puzzle.Detail{0}", i)); i++)
        {
            GameObject tmpGo = objPool.Retrive();
            tmpGo.transform.SetParent(list.transform);
            tmpGo.transform.localScale = Vector3.one;
            tmpGo.transform.localPosition = Vector3.zero;
            // Each row text receives the money range as {0} and the minTili-maxTili range as {1};
            // for example, minTili 5 and maxTili 10 give "5-10".
            tmpGo.transform.GetChild(0).GetComponent<Text>().text = string.Format(
                Language.GetText(string.Format("UI.Puzzle.Detail{0}", i)),
                Utils.FormatNum(UIPuzzle.mPuzzleData.minMoney) + "-" + Utils.FormatNum(UIPuzzle.mPuzzleData.maxMoney),
                UIPuzzle.mPuzzleData.minTili + "-" + UIPuzzle.mPuzzleData.maxTili);
        }

        FormatDetailReward();
        // Moves the reward block after the pooled rows so it is listed last.
        detailReward.transform.SetAsLastSibling();

        yield return pop.Show();
    }

    void FormatDetailReward()
    {
        detailReward.coinText.text = Utils.FormatNum(UIPuzzle.mPuzzleData.minMoney) + "-" + Utils.FormatNum(UIPuzzle.mPuzzleData.maxMoney);
        detailReward.spinText.text = UIPuzzle.mPuzzleData.minTili + "-" + UIPuzzle.mPuzzleData.maxTili;
        detailReward.rscText.text = Language.GetText("UI.Dungeon.Rules.rewardtip.RandomResource");

    }

    /// <summary>
    /// 隐藏详情界面
    /// </summary>
    public void Hide()
    {
        CoroutineProxy.Start(hideDelegate());
    }

    IEnumerator hideDelegate()
    {
        BackInfo info = new BackInfo(mInstance.name);
        EventCenter.Invoke("CloseWindow", info);

        yield return pop.Hide();
        if (objPool != null)
        {
            // Returning the rows after the pop-up closes stops the next ShowPanel from adding a
            // second set of rows.
            objPool.Recycle();
        }
    }
    void OnDestroy()
    {
        objPool.Destroy();
        objPool = null;
        mInstance = null;
        foreach (GameAssetRequest go in request)
        {
            go.Unload();
        }
        request.Clear();
    }
}
