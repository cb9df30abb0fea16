/*
 * Runs a feedback popup that reads like a chat log. Show loads the panel prefab the first time and
 * keeps the instance and the asset request in statics. Later calls reuse that instance.
 * ShowInternal announces the window, opens the popup, then UpdateList fetches up to maxCount
 * messages and rebuilds the list from two item pools indexed by message type. OnSubmit sends the
 * typed text through Submit, and the `requesting` flag allows only one submission at a time.
 * InitNotice works on its own to set SettingsPanel.feedbackNoticeVisible from the first returned
 * message and the id stored under "Feedback.ID"; UpdateList writes that id so the notice clears.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections;
using System.Collections.Generic;

public class FeedbackPanel : MonoBehaviour
{
    /// <summary>
    /// Serves as both the fetch limit and the threshold for the welcome line: if fewer than 30
    /// messages come back, the welcome text is added.
    /// </summary>
    private const int maxCount = 30;
    private static FeedbackPanel mInstance;

    /// <summary>
    /// Static so OnDestroy can unload the same request that Show used to load the prefab.
    /// </summary>
    private static GameAssetRequest request;

    public Popup popup;
    public ScrollRect scrollRect;
    public InputField inputField;
    public CanvasGroup inputCanvasGroup;
    public Button submitButton;
    public Button closeButton;

    public GameObject loading;

    public GameObject[] itemPrefabs;

    private List<FeedbackListItem> items = new List<FeedbackListItem>();
    private ObjectPool[] itemPools;

    private string lastSubmitText;
    private bool requesting = false;

    void Awake()
    {
        submitButton.onClick.AddListener(OnSubmit);
        closeButton.onClick.AddListener(HideInternal);
        popup.independent = true;
        // AddItem picks a pool by message type, so pool 0 holds type 0 items and pool 1 holds type
        // 1 items.
        itemPools = new ObjectPool[2];
        for (int i = 0; i < 2; i++)
        {
            itemPools[i] = new ObjectPool(itemPrefabs[i], 20, true);
        }
        // The keyboard mover calls back here to recompute its offset.
        GetComponent<KeyboardMover>().OnSetOffset = SetOffset;
    }

    void SetOffset()
    {
        // Integer arithmetic: an adaptive height of 1058 gives (1058 - 858) / 2 + 126 = 226, and a
        // height of 858 gives 126.
        GetComponent<KeyboardMover>().offset = ((int)Global.canvas.popup.adaptive.rect.height - 858) / 2 + 126;
    }

    void Start()
    {
        GameObject.Instantiate(Global.assets.loadingPrefab).transform.SetParent(loading.transform, false);
    }

    void OnDestroy()
    {
        for (int i = 0; i < 2; i++)
        {
            itemPools[i].Destroy();
        }
        // Releases the prefab asset held in the static request.
        request.Unload();
    }

    public static IEnumerator Show()
    {
        if (mInstance == null)
        {
            // Global.locked stays set only while the prefab loads and is instantiated.
            Global.locked = true;
            request = GameAssets.LoadAsync<GameObject>("Settings/FeedbackPanel");
            yield return request;
            GameObject prefab = request.asset as GameObject;
            GameObject instance = GameObject.Instantiate(prefab);
            mInstance = instance.GetComponent<FeedbackPanel>();
            Global.locked = false;
        }
        yield return mInstance.ShowInternal();
    }

    IEnumerator ShowInternal()
    {
        BackInfo info = new BackInfo(name);
        info.close = HideInternal;
        // Passes HideInternal as the close action, so closing through this window event runs the
        // same teardown as the close button.
        EventCenter.Invoke("WindowChange", info);
        SettingsPanel.OnChildShow(false);
        yield return popup.Show();
        // The list is fetched only after the popup has finished opening.
        yield return UpdateList();
    }

    void HideInternal()
    {
        BackInfo info = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", info);
        // Returns every item to its pool, so the next show rebuilds the list from the server.
        ClearList();
        SettingsPanel.OnChildHide(false);
        CoroutineProxy.Start(popup.Hide());
    }

    void OnSubmit()
    {
        string text = inputField.text;
        // Empty text is ignored, and so is a second submit while one is in flight.
        if (string.IsNullOrEmpty(text) || requesting)
        {
            return;
        }
        // Text that GameDebuger accepts as a command is cleared and never sent.
        if (GameDebuger.ExcuteCommand(text))
        {
            inputField.text = string.Empty;
            return;
        }
        StartCoroutine(Submit(text));
        // Kept so that a failed submit can put the text back into the input field.
        lastSubmitText = text;
        inputField.text = string.Empty;
    }

    IEnumerator Submit(string text)
    {
        requesting = true;
        WWWForm form = new WWWForm();
        form.AddField("content", text);
        HTTPOperation operation = HTTP.Submit("feedback/submit/", form);
        yield return operation;
        // If the popup was closed while waiting, nothing is added; only the flag is reset.
        if (!popup.visible)
        {
            requesting = false;
            yield break;
        }
        JsonData ret = operation.GetJsonData();
        if (JsonUtils.GetRequestRet(ret) != 0)
        {
            if (popup.gameObject.activeInHierarchy)
            {
                NetUtils.BadNetwork();
            }
            inputField.text = lastSubmitText;
        }
        else
        {
            // The sent text goes at the bottom as type 0. After a short pause, the local success
            // reply follows as type 1, the same type as the welcome text.
            AddItem(text, 0, true);
            yield return ResetToBottom();

            yield return new WaitForSeconds(0.5f);

            AddItem(Language.GetText("Feedback.feedSuccess"), 1, true);
            yield return ResetToBottom();
        }
        requesting = false;
    }

    IEnumerator UpdateList()
    {
        WWWForm form = new WWWForm();
        form.AddField("limit", maxCount);
        HTTPOperation operation = HTTP.Submit("feedback/get/", form);
        // The spinner shows and the input stops taking clicks until the response arrives.
        loading.gameObject.SetActive(true);
        inputCanvasGroup.blocksRaycasts = false;
        yield return operation;
        if (!popup.visible)
        {
            yield break;
        }
        loading.gameObject.SetActive(false);
        inputCanvasGroup.blocksRaycasts = true;
        JsonData ret = operation.GetJsonData();
        if (JsonUtils.GetRequestRet(ret) != 0)
        {
            if (popup.gameObject.activeInHierarchy)
            {
                NetUtils.BadNetwork();
            }
            yield break;
        }

        ret = ret["data"];
        int count = ret.Count;

        // The list is cleared before rebuilding, so showing the panel again does not duplicate
        // entries.
        ClearList();
        // Each item is inserted at the top, so the last element ends up first. For three results
        // the order from top to bottom is ret[2], ret[1], ret[0].
        for (int i = 0; i < count; i++)
        {
            JsonData jsonData = ret[i];
            AddItem(JsonUtils.GetString(jsonData, "content", string.Empty), JsonUtils.GetInt(jsonData, "type", 0), false);
            // Waiting one frame lets layout size the new item before the view snaps to the bottom
            // (0 is the bottom).
            yield return 0;
            scrollRect.verticalNormalizedPosition = 0f;
        }
        if (count < maxCount)
        {
            // Inserted after the loop, so the welcome text sits above every fetched message.
            AddItem(Language.GetText("Feedback.welcome"), 1, false);
            yield return 0;
            scrollRect.verticalNormalizedPosition = 0f;
        }

        //Save New Notice ID
        if (ret.Count > 0)
        {
            // ret[0] is the item that ends up at the bottom, and it drives the notice id.
            ret = ret[0];
            int type = JsonUtils.GetInt(ret, "type", 0);
            if (type == 1)
            {
                int id = JsonUtils.GetInt(ret, "id", 0);
                if (UserPrefs.GetInt("Feedback.ID", 0) != id)
                {
                    UserPrefs.SetInt("Feedback.ID", id);
                }
            }
        }
        SettingsPanel.feedbackNoticeVisible = false;
    }

    IEnumerator ResetToBottom()
    {
        // One frame passes first so the new item's size is part of the scroll range.
        yield return 0;
        int lerpTimes = 10;
        if (scrollRect.verticalNormalizedPosition != 0f)
        {
            // The step is fixed from the starting position: 0.4 gives a delta of 0.04, about ten
            // frames down to 0, clamped so it never goes below 0.
            float delta = (scrollRect.verticalNormalizedPosition) / lerpTimes;
            for (int i = 0; i < lerpTimes; i++)
            {
                scrollRect.verticalNormalizedPosition = Mathf.Max(scrollRect.verticalNormalizedPosition - delta, 0);
                if (scrollRect.verticalNormalizedPosition <= 0)
                {
                    break;
                }
                yield return 0;
            }
        }            
    }

    void AddItem(string message, int type, bool addToBottom)
    {
        GameObject itemObject = itemPools[type].Retrive();
        // Passing false keeps the pooled item's local layout values when it moves under the
        // content.
        itemObject.transform.SetParent(scrollRect.content, false);
        FeedbackListItem item = itemObject.GetComponent<FeedbackListItem>();;
        
        item.feedbackType = type;
        item.message = message;
        if (addToBottom)
        {
            items.Add(item);
        }
        else
        {
            items.Insert(0, item);
            // The sibling order has to match the list order, or the item would show at the bottom.
            itemObject.transform.SetAsFirstSibling();
        }
    }

    void ClearList()
    {
        if (itemPools != null)
        {
            for (int i = 0; i < 2; i++)
            {
                itemPools[i].Recycle();
            }
        }
        items.Clear();
    }

    public static IEnumerator InitNotice()
    {
        // Cleared up front, so a failed request or empty data leaves the notice hidden.
        SettingsPanel.feedbackNoticeVisible = false;

        WWWForm form = new WWWForm();
        form.AddField("limit", 1);
        HTTPOperation operation = HTTP.Submit("feedback/get/", form);
        yield return operation;
        JsonData ret = operation.GetJsonData();
        if (JsonUtils.GetRequestRet(ret) != 0)
        {
            yield break;
        }

        ret = JsonUtils.GetJson(ret, "data");
        if (ret == null || ret.Count <= 0)
        {
            yield break;
        }

        int type = JsonUtils.GetInt(ret[0], "type", 0);
        if (type != 1)
        {
            yield break;
        }

        int id = JsonUtils.GetInt(ret[0], "id", 0);
        // The notice shows only when the first message is type 1 and its id differs from the one
        // last stored by UpdateList.
        SettingsPanel.feedbackNoticeVisible = (UserPrefs.GetInt("Feedback.ID", 0) != id);        
    }
}
