/*
 * Show loads the prefab on first use and records the building index. It then fills in today's
 * usage and opens the popup. The OK button posts the building to the server. On success it stores
 * the returned shield data, hides the popup, hides the island's mini shield selection mask and
 * raises "InsetMiniShield" with the index. The static instance and request are set in Awake and
 * cleared in OnDestroy.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Confirmation for putting a mini shield on one building; OK sends URLs.MiniShieldInset and the
/// shielded buildings come back with the reply.
/// </summary>
public class UIUseMiniShield : MonoBehaviour
{
    private static UIUseMiniShield instance;
    private static GameAssetRequest request;

    public Popup popup;
    public Button okBtn;
    public Button closeBtn;
    public Text desc;

    private int buildingIndex;
    private bool mVisible;

    public static bool visible
    {
        // False when no instance exists, including after it is destroyed.
        get { return instance != null && instance.mVisible; }
    }

    public static Transform GetOkButtonForGuide
    {
        get { return instance.okBtn.transform; }
    }

    public static IEnumerator Show(int buildingIndex)
    {
        if (instance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Island/UIUseMiniShield");
            yield return request;
            // Awake runs during Instantiate and assigns instance, so the lines below can use it.
            Instantiate(request.asset as GameObject);
        }
        instance.buildingIndex = buildingIndex;
        instance.mVisible = true;
        instance.gameObject.SetActive(true);
        // Shows today's uses over the daily limit, such as "1/3".
        instance.desc.text = string.Format("{0}/{1}", Global.miniShieldData.UsedAmountToday, Global.miniShieldData.TimeLimitDaily);
        yield return instance.popup.Show();
    }

    void Awake()
    {
        instance = this;
        okBtn.onClick.AddListener(OnOk);
        closeBtn.onClick.AddListener(Hide);
    }

    void OnDestroy()
    {
        instance = null;
        if (request != null)
        {
            request.Unload();
            request = null;
        }
    }

    void Hide()
    {
        mVisible = false;
        StartCoroutine(popup.Hide());
    }

    void OnOk()
    {
        StartCoroutine(RequestInset());
    }

    // Building ids on the server start at 1.
    IEnumerator RequestInset()
    {
        // The button is disabled while the request is pending, so repeated taps send one request.
        okBtn.interactable = false;
        WWWForm form = new WWWForm();
        form.AddField("id", buildingIndex + 1);
        HTTPOperation op = HTTP.Submit(URLs.MiniShieldInset, form);
        yield return op;
        okBtn.interactable = true;
        LitJson.JsonData json = op.GetJsonData();
        // Any non-zero return code is reported as a bad network, and the popup stays open so the
        // player can press OK again.
        if (JsonUtils.GetRequestRet(json) != 0)
        {
            NetUtils.BadNetwork();
            yield break;
        }
        // The shield data is updated before the event, so listeners read the new state.
        Global.miniShieldData.ParseData(JsonUtils.GetJson(json, "miniProtect"));
        Hide();
        UIIslandUpgrade.MaskMiniShieldSelect.gameObject.SetActive(false);
        // The event carries the zero-based index, not the server id.
        EventCenter.Invoke("InsetMiniShield", buildingIndex);
    }
}
