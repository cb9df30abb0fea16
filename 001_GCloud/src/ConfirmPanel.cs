/*
 * Shows a single shared result panel with a message, a confirm button, a share toggle, and
 * optional icons with a detail list. Show loads and instantiates the prefab on its first call,
 * then registers the confirm button as a guide target, applies the parameters and opens the popup.
 * Confirm or share runs the matching callback from the stored parameters and starts Hide. Hide
 * waits for the popup to close, removes the guide target, recycles the detail rows and destroys
 * the icons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using System;

/// <summary>
/// 战斗结果确认面板
/// 是单例
/// </summary>
public class ConfirmPanel : MonoBehaviour {
    static ConfirmPanel mInstance;
    public static ConfirmPanel Instance {
        get { return mInstance; }
    }
    /// <summary>
    /// Kept so that OnDestroy can unload the loaded prefab asset.
    /// </summary>
    static GameAssetRequest request;
	public ConfirmContent content;
    public RectTransform main;
	public Button confirmButton;
	public Toggle shareToggle;
    public Transform msgIcons;
    public GameObject detailPrefab;
    ConfirmParms mParms;
	
	Popup popup;
    CanvasGroup detail;
    ObjectPool detailPool;
	
	/// <summary>
	/// Guards ShowInternal and Hide so that a repeated call does not replay the popup animation.
	/// </summary>
	bool mVisible;

    void Awake() {
		confirmButton.onClick.AddListener(OnConfirm);
		
		popup = GetComponent<Popup>();
        popup.independent = true;

        detail = transform.FindChild("detail").GetComponent<CanvasGroup>();
        detail.gameObject.SetActive(false);
        detailPool = new ObjectPool(detailPrefab, 3, true);
    }

    void OnDestroy() {
        request.Unload();
    }

    /// <summary>
    /// 静态方法用于显示确认面板
    /// </summary>
    /// <param name="parms"></param>
    /// <returns></returns>
    public static IEnumerator Show(ConfirmParms parms) {
        // Only the first call loads and instantiates the prefab; later calls reuse the same
        // instance.
        if(mInstance == null) {
            const string path = "Common/UI/ConfirmPanel";
            request = GameAssets.LoadAsync<GameObject>(path);

            yield return request;
            GameObject prefab = request.asset as GameObject;

            GameObject go = GameObject.Instantiate(prefab);
            mInstance = go.GetComponent<ConfirmPanel>();
        }

        GuideMgr.Instance.SetTarget("ConfirmButton", mInstance.confirmButton.transform);
        mInstance.SetParms(parms);
        mInstance.ShowInternal();
    }

    public void SetParms(ConfirmParms parms) {
        // The global flag overrides the caller's choice and changes the passed parms object
        // itself.
        if (Global.IsHideShareEntry)
        {
            parms.showShare = false;
        }
        mParms = parms;
        content.SetContent(parms.content);
        confirmButton.gameObject.SetActive(parms.showConfirm);
        shareToggle.gameObject.SetActive(parms.showShare);
        // The toggle starts from the stored default for this share type, which OnConfirm writes
        // back.
        shareToggle.isOn = FriendsController.GetInstance().GetShareDefault(parms.shareType);

        if (mParms.msgs == null || mParms.msgs.Count <= 0) {
            msgIcons.gameObject.SetActive(false);
            return;
        }
        msgIcons.gameObject.SetActive(true);
        Image icon;
        foreach(ConfirmMsgType t in mParms.msgs.Keys) {
            // One Image is created per message type key; Hide destroys them.
            icon = new GameObject("Icon").AddComponent<Image>();
            icon.transform.SetParent(msgIcons, false);
            icon.sprite = Global.assets.petAndPropIcon.GetSprite(t);
            icon.SetNativeSize();
            icon.GetComponent<RectTransform>().anchoredPosition = new Vector2(-0.5f, -2f);
        }
    }

    public void ShowInternal() {
        // If the panel is already open, the parameters set by Show still apply, but the popup is
        // not reopened.
        if (mVisible) {
            return;
        }
        mVisible = true;
        CoroutineProxy.Start(popup.Show());

        detail.alpha = 0;
        // 测试并分享群通知霸主领取食物
        EventCenter.Invoke("UnionShowGetFoodReward", null);
    }

    public IEnumerator Hide() {
        if (!mVisible) {
            yield break;
        }
        mVisible = false;
        yield return popup.Hide();
        GuideMgr.Instance.RemoveTarget("ConfirmButton");
        
        detailPool.Recycle();
        for (int i = msgIcons.childCount - 1; i >= 0; i--) {
            Destroy(msgIcons.GetChild(i).gameObject);
        }
    }

    public void OnShare() {
        if (mParms.OnShare != null) {
            // A failing callback is logged, so the panel still hides.
            try {
                mParms.OnShare();
            }
            catch (Exception e) {
                Debug.LogError(e.StackTrace);
            }
        }
        CoroutineProxy.Start(Hide());
    }
	
	public void OnConfirm() {
        FriendsController.GetInstance().SetShareDefault(mParms.shareType, shareToggle.isOn);
        // When sharing is chosen, the share path replaces confirm, so OnConfirm and
        // ClearProtectInfo do not run.
        if (shareToggle.isOn && mParms.showShare && mParms.OnShare != null) {
            OnShare();
            return;
        }
		
		if (mParms.OnConfirm != null) {
            try {
                mParms.OnConfirm();
            }
            catch (Exception e) {
                Debug.LogError(e.StackTrace);
            }
        }

        CoroutineProxy.Start(Hide());

        MonoSingleton<AttackMgr>.Instance.ClearProtectInfo();
    }


    public void OnBtnDetailClick() {
        // Nothing opens when there are no messages or when showDetailEnable is off, as the mercy
        // and police results set it.
        if (mParms.msgs == null || mParms.msgs.Count <= 0 || !mParms.showDetailEnable) {
            return;
        }
        detail.gameObject.SetActive(true);
        detail.DOFade(1f, 0.3f);

        // Rows are built only when the list container is empty; otherwise only the fade runs.
        if (detail.transform.GetChild(0).childCount > 0) {
            return;
        }

        GameObject go;
        foreach (ConfirmMsgType msgType in mParms.msgs.Keys) {
            go = detailPool.Retrive();
            go.GetComponent<ConfirmPanelDetail>().Init(Global.assets.petAndPropIcon.GetSprite(msgType), mParms.msgs[msgType]);
            go.transform.SetParent(detail.transform.GetChild(0), false);
        }
    }

    public void CloseDetaile() {
        // The object is deactivated only after the fade-out completes.
        detail.DOFade(0, 0.3f).OnComplete(() => { detail.gameObject.SetActive(false); });
    }

    public static bool Visible {
        get {
            // Returns false before Show has ever created the panel.
            if(Instance == null) {
                return false;
            }
            return Instance.mVisible;
        }
    }
}
