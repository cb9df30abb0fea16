/*
 * Hosts the mail list as a VirtualList that asks for rows by index; each row is built from
 * model.datas through UIMailItem.SetData and named index+1. Rows that are released are detached
 * and destroyed. Size changes reported by rows through "UpdateUIMessageSize" are passed on to the
 * list, and the red point follows model.mailCount. The model is fetched lazily from
 * MessageController.mailModel.
 */
using System;
using Holoville.HOTween;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIMailView : MonoBehaviour {
    public GameObject list;
    public VirtualList virtualList;
    public GameObject empty;
    public GameObject redPoint;

    static UIMailModel mModel = null;
    public static UIMailModel model {
        get {
            // Fetched on first access, so the view works with whatever model MessageController
            // holds at that time.
            if (mModel == null)
            {
                mModel = MessageController.mailModel;
            }
            return mModel;
        }
        set {
            mModel = value;
        }
    }

    public GameObject itemPrefab;
    private ObjectPool messagePool = null;

    #region 初始化
    // Use this for initialization
    public void Awake()
    {
        // Rows come from a pool of the item prefab created with 20 entries.
        messagePool = new ObjectPool(itemPrefab, 20);
        virtualList.requestItem = OnRequestItem;
        virtualList.releaseItem = OnReleaseItem;
        virtualList.invisibleRelease = false;

        redPoint.SetActive(false);

        empty.SetActive(false);
    }

    // Use this for initialization
    void Start() {
        EventCenter.AddListener("UpdateUIMessageSize", UpdateVirtualList);
    }

    // Update is called once per frame
    void Update() {

    }

    public void OnDestroy()
    {
        messagePool.Destroy();
        messagePool = null;
        EventCenter.RemoveListener("UpdateUIMessageSize", UpdateVirtualList);
    }

    // 创建
    Transform OnRequestItem(int index)
    {
        GameObject item = messagePool.Retrive();
        UIMailItem messageItem = item.GetComponent<UIMailItem>();

        if (index >= model.datas.Count)
        {
            Debug.LogError(string.Format("Error index:{0}  Count:{1}", index, model.datas.Count));
            return null;
        }

        messageItem.SetData(model.datas[index]);
        // This name is what UIMailItem.CurrentOpenItem compares to tell rows apart.
        item.name = (index + 1).ToString();
        return item.transform;
    }

    // 删除
    void OnReleaseItem(Transform transform, int index)
    {
        // Released rows are detached and destroyed instead of going back to messagePool.
        transform.SetParent(null, false);
        Destroy(transform.gameObject);

    }
    #endregion

    #region 更新VirtualList
    /// <summary>
    /// 更新VirtualList事件，当VirtualList的Item的Height发生改变后执行重新更新VirtualList排序事件
    /// </summary>
    public void UpdateVirtualList(object obj)
    {
        // The object must be the Transform that UIMailItem sends on each tween frame.
        Transform tran = (Transform)obj;
        virtualList.OnItemSizeChanged(tran);
    }
    #endregion 

    #region 红点系统
    /// <summary>
    /// 显示红点
    /// </summary>
    public void SetRedPoint()
    {
        // A null model or a count of zero hides the red point.
        if(model != null && model.mailCount > 0)
        {
            _setRedPoint(true);
        }
        else
        {
            _setRedPoint(false);
        }
    }

    void _setRedPoint(bool Show)
    {
        redPoint.SetActive(Show);
    }
    #endregion
}
