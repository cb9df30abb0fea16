/*
 * Loads and shows a pop-up that lists the online rules, with one row for each localized rule
 * string. On first use, the static ShowInternal coroutine loads and instantiates the prefab. Awake
 * then builds empty rows under box. The first time Show runs, it fills their text with the online
 * time and resizes them one frame later. Show and Hide announce the window through EventCenter, so
 * back handling can call Hide, and OnDestroy releases the loaded asset.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIOnlineDes:MonoBehaviour
{
    static private UIOnlineDes uiDes;

    Popup popUp;
    [SerializeField]Transform box;
    [SerializeField]Sprite star;

    static IEnumerator Initialize()
    {
        // The request is kept in a static field so OnDestroy can still unload the asset when the
        // instance is destroyed.
        request = GameAssets.LoadAsync<GameObject>("Online/UI_OnlineDes");
        yield return request;
        // Instantiate runs Awake, so the rows already exist before uiDes is assigned.
        GameObject go = Instantiate(request.asset as GameObject)as GameObject;
        uiDes = go.GetComponent<UIOnlineDes>();
    }
    static GameAssetRequest request;
    private void Awake()
    {
        popUp = gameObject.GetComponent<Popup>();
        ShowList();
    }
    Text[] txts;
    /// <summary>
    /// Builds one row per rule string: a horizontal layout that holds a star image and an empty
    /// text, which Show fills in later.
    /// </summary>
    void ShowList()
    {
        string[] items = Language.GetArray("UI.Online.RuleContent");
        txts = new Text[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            GameObject go = new GameObject();
            HorizontalLayoutGroup hor = go.AddComponent<HorizontalLayoutGroup>();
            hor.childAlignment = TextAnchor.UpperLeft;
            hor.spacing = 10;
            hor.childForceExpandHeight = false;
            hor.childForceExpandWidth = false;
            go.transform.SetParent(box);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            go = new GameObject();
            Image img = go.AddComponent<Image>();
            img.sprite = star;
            img.SetNativeSize();
            // Row i is looked up as child i of box, so box must hold no other children before
            // these rows.
            go.transform.SetParent(box.GetChild(i));
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            go = new GameObject();
            Text txt = go.AddComponent<Text>();
            txt.alignment = TextAnchor.LowerLeft;
            txt.color = new Color32(186, 81, 0, 255);
            txts[i] = txt;
            txt.text = string.Empty;
            txt.fontSize = 22;
            Language l = go.AddComponent<Language>();
            l.font = Language.FontType.LightFont;
            LayoutElement ele = go.AddComponent<LayoutElement>();
            ele.preferredWidth = 400;
            go.transform.SetParent(box.GetChild(i));
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }
    }

    public static IEnumerator ShowInternal()
    {
        if (uiDes == null)
        {
            yield return Initialize();
        }
        uiDes.Show();
    }
    void Show()
    {
        BackInfo info = new BackInfo(gameObject.name);
        info.close = Hide;
        EventCenter.Invoke("WindowChange", info);
        CoroutineProxy.Start(popUp.Show());
        // The texts are filled only on the first show; later shows keep the text formatted then.
        if (!string.IsNullOrEmpty(txts[0].text))
            return;
        string[] items = Language.GetArray("UI.Online.RuleContent");
        for (int i = 0; i < items.Length; i++)
        {
            // Each rule string receives OnlineData.onlineTime as its {0} argument.
            txts[i].text = string.Format(items[i], OnlineData.onlineTime);
        }

        StartCoroutine(ResetHeight());
    }

    IEnumerator ResetHeight()
    {
        // Waits one frame so that preferredHeight reflects the new text, then copies it plus 13
        // into the layout element.
        yield return null;
        for (int i = 0; i < txts.Length; i++)
        {
            txts[i].GetComponent<LayoutElement>().preferredHeight = txts[i].preferredHeight + 13;
        }
    }
    public void Hide()
    {
        BackInfo info = new BackInfo(gameObject.name);
        EventCenter.Invoke("CloseWindow", info);
        StartCoroutine(popUp.Hide());
    }

    void OnDestroy()
    {
        request.Unload();
    }
}
