/*
 * RequestData and ShowNotice share the notice through the static s_notice, so RequestData must
 * finish first. RequestData stores the reply's "data" object, or null when the request fails.
 * ShowNotice loads the prefab, fills its texts and then waits on the instance. The close button
 * hides the popup and then destroys it. Destroying it sets _closed, which ends that wait, and
 * unloads the prefab asset.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The change log board. RequestData fetches the current notice at login; ShowNotice shows it as a
/// popup once per notice id and returns when the player closes it.
/// </summary>
public class UINoticeBoard : MonoBehaviour
{
    private const string ShownIdKey = "NoticeBoard.shownId";

    private static JsonData s_notice;
    private static GameAssetRequest s_request;

    public Popup popup;
    public Text title;
    public Text content;
    public Button closeButton;

    private bool _closed;

    public static IEnumerator RequestData()
    {
        HTTPOperation op = HTTP.Submit(URLs.NoticeBoard);
        yield return op;
        JsonData data = op.GetJsonData();
        // Any return code other than rcOK clears the notice, so ShowNotice shows nothing.
        s_notice = JsonUtils.GetRequestRet(data) == (int)HTTPRequestCode.rcOK ? JsonUtils.GetJson(data, "data") : null;
    }

    public static IEnumerator ShowNotice()
    {
        string content = JsonUtils.GetString(s_notice, "content", string.Empty);
        int id = JsonUtils.GetInt(s_notice, "id", 0);
        if (string.IsNullOrEmpty(content) || PlayerPrefs.GetInt(ShownIdKey, 0) == id)
            yield break;

        s_request = GameAssets.LoadAsync<GameObject>("Notice/UINoticeBoard");
        yield return s_request;
        GameObject go = Instantiate(s_request.asset as GameObject);
        go.transform.SetParent(Global.canvas.transform, false);
        UINoticeBoard board = go.GetComponent<UINoticeBoard>();
        board.title.text = JsonUtils.GetString(s_notice, "title", string.Empty);
        board.content.text = content;
        // The id is stored before the popup opens, so the notice counts as shown even if it is
        // never closed.
        PlayerPrefs.SetInt(ShownIdKey, id);

        yield return board.popup.Show();
        // The loop ends only when _closed is set, so the caller resumes after the player closes
        // the board.
        while (!board._closed)
            yield return null;
    }

    private void Start()
    {
        closeButton.onClick.AddListener(OnClose);
    }

    private void OnClose()
    {
        CoroutineProxy.Start(HideAndDestroy());
    }

    private IEnumerator HideAndDestroy()
    {
        yield return popup.Hide();
        _closed = true;
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        // Set here as well, so the wait in ShowNotice also ends if the board is destroyed without
        // HideAndDestroy.
        _closed = true;
        s_request.Unload();
    }
}
