/*
 * Shows a recall-friends detail popup built from pooled rows. Initialize loads the prefab once
 * into a static instance. Show stores a close callback and starts ShowPanel, which fills one
 * numbered row per localized detail key with the matching value from RecallFriendsData.
 * hideDelegate closes the window, waits for the hide animation, returns the rows to the pool and
 * then calls the stored callback once with true. OnDestroy unloads the asset, frees the pool and
 * clears the static reference, so the next Show loads the prefab again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[XLua.Hotfix]
public class UIRecallDetail : MonoBehaviour
{
    #region Singleton

    /// <summary>
    /// single instance
    /// </summary>
    public static UIRecallDetail mInstance;

    #endregion

    #region Public variables

    /// <summary>
    /// 弹出层
    /// <para>Pop-up layer</para>
    /// </summary>
    public Popup pop;

    /// <summary>
    /// 链表对象
    /// <para>list content</para>
    /// </summary>
    public GameObject list;

    #endregion

    #region Private variables

    private static GameAssetRequest request;

    /// <summary>
    /// item
    /// </summary>
    [SerializeField]
    private GameObject item;

    /// <summary>
    /// 对象池
    /// <para>object pool</para>
    /// </summary>
    private ObjectPool objPool;

    /// <summary>
    /// 当前面板关闭后的回调
    /// <para>the Callback of the current panel after closing</para>
    /// </summary>
    private UnityAction<bool> back;

    #endregion

    #region Public static functions

    /// <summary>
    /// 初始化
    /// <para>Initialize</para>
    /// </summary>
    /// <returns>协程集合</returns>
    public static IEnumerator Initialize()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Recall/UI_RecallDetail");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<UIRecallDetail>();
        }
    }

    /// <summary>
    /// 显示面板
    /// <para>show panel</para>
    /// </summary>
    /// <param name="ShowGiftEffect">关闭后的回调</param>
    /// <returns>协程集合</returns>
    public static IEnumerator Show(UnityAction<bool> ShowGiftEffect)
    {
        // Initialize already skips loading when an instance exists; this check avoids even
        // starting it.
        if (mInstance == null)
        {
            yield return Initialize();
        }
        // A later Show before the panel closes replaces the earlier callback, which then never
        // runs.
        mInstance.back = ShowGiftEffect;
        // Not yielded, so the caller resumes without waiting for the rows or the popup animation.
        CoroutineProxy.Start(mInstance.ShowPanel());
    }

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        // The pool is seeded from the row prefab item with a starting size argument of 4.
        objPool = new ObjectPool(item, 4, true);
    }

    private void OnDestroy()
    {
        request.Unload();
        objPool.Destroy();
        mInstance = null;
        back = null;
    }

    /// <summary>
    /// show panel
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowPanel()
    {
        BackInfo back = new BackInfo(mInstance.name);
        back.close = Hide;
        EventCenter.Invoke("WindowChange", back);

        int count = 0;
        // Slot order matches key order: data[n] fills the {0} placeholder of key Detail{n}, and
        // with no data all five values are 0.
        int[] data = new int[5];
        if (RecallFriendsData.data != null)
        {
            //理应获得奖励
            data[0] = RecallFriendsData.data.callReward;
            //召回了 x天
            data[1] = RecallFriendsData.data.day;
            //召回了 x个好友 （召回了x个 + 组队了 x个 + 喂食了 x个 + 建造了 x次）
            data[2] = RecallFriendsData.data.len;
            //最多只能召回 x个好友
            data[3] = RecallFriendsData.data.max;
            //建造了 x次
            data[4] = RecallFriendsData.data.build;
        }
        else
        {
            data[0] = 0;
            data[1] = 0;
            data[2] = 0;
            data[3] = 0;
            data[4] = 0;
        }
        // Rows are taken from the pool here and returned only in hideDelegate, so each Show adds
        // one row per existing key.
        while (Language.ContainsKey(string.Format("UI.friends.Recall.Detail{0}", count)))
        {
            GameObject temp = objPool.Retrive();
            temp.transform.SetParent(list.transform);
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;
            //设置标号.
            temp.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = string.Format("{0}.", count+1);
            temp.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text = string.Format( Language.GetText( string.Format("UI.friends.Recall.Detail{0}", count)) , data[count]);
            count++;
        }

        yield return CoroutineProxy.Start(pop.Show());
        yield break;
    }

    /// <summary>
    /// 隐藏面板
    /// <para>hide panel</para>
    /// </summary>
    public void Hide()
    {
        CoroutineProxy.Start(hideDelegate());
    }

    private IEnumerator hideDelegate()
    {
        BackInfo back = new BackInfo(mInstance.name);
        EventCenter.Invoke("CloseWindow", back);
        // Rows are recycled only after the hide animation ends, so they stay visible while it
        // plays.
        yield return CoroutineProxy.Start(pop.Hide());

        //回收对象池
        objPool.Recycle();

        // The callback is cleared after the call so a second hide does not invoke it again.
        if (UIRecallDetail.mInstance.back != null)
        {
            UIRecallDetail.mInstance.back(true);
            UIRecallDetail.mInstance.back = null;
        }
        yield break;
    }

    #endregion
}
