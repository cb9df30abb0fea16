/*
 * Shows a help popup of localized question and answer pairs. Show loads the prefab once into a
 * static instance and keeps the asset request for OnDestroy to unload. ShowInternal announces the
 * window with HideInternal as its close action, then opens the popup. Start builds one list item
 * per pair.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;

public class HelpPanel : MonoBehaviour
{
    private static HelpPanel mInstance;

    private static GameAssetRequest request;

    public Popup popup;
    public RectTransform list;
    public Button closeButton;

    public GameObject itemPrefab;

    private HelpListItem[] items;

    void Awake()
    {
        closeButton.onClick.AddListener(HideInternal);
        popup.independent = true;
    }

    IEnumerator Start()
    {
        string[] questions = Language.GetArray("Help.question");
        string[] answers = Language.GetArray("Help.answer");
        // Unpaired entries are dropped: 5 questions and 4 answers give 4 items.
        int count = Mathf.Min(questions.Length, answers.Length);
        items = new HelpListItem[count];

        for (int i = 0; i < count; i++)
        {
            GameObject itemObject = GameObject.Instantiate(itemPrefab);
            HelpListItem item = itemObject.GetComponent<HelpListItem>(); ;
            item.transform.SetParent(list, false);

            item.questionText.text = questions[i];
            item.answerText.text = answers[i];

            items[i] = item;
            // One item is created per frame, so building a long list does not stall a single
            // frame.
            yield return 0;
        }
    }

    void OnDestroy()
    {
        request.Unload();
    }

    public static IEnumerator Show()
    {
        if (mInstance == null)
        {
            Global.locked = true;
            request = GameAssets.LoadAsync<GameObject>("Settings/HelpPanel");
            yield return request;
            GameObject prefab = request.asset as GameObject;
            GameObject instance = GameObject.Instantiate(prefab);
            mInstance = instance.GetComponent<HelpPanel>();
            Global.locked = false;
        }
        yield return mInstance.ShowInternal();
    }

    IEnumerator ShowInternal()
    {
        BackInfo info = new BackInfo(name);
        // Closing through this window event runs the same teardown as the close button.
        info.close = HideInternal;
        EventCenter.Invoke("WindowChange", info);
        SettingsPanel.OnChildShow(false);
        yield return popup.Show();
    }

    void HideInternal()
    {
        BackInfo info = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", info);
        SettingsPanel.OnChildHide(false);
        CoroutineProxy.Start(popup.Hide());
    }
}
