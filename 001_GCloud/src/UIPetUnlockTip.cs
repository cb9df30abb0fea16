/*
 * Shows a tip for a pet that has not been unlocked, using one shared instance. The static Show
 * sets Global.locked while the prefab loads and clears it after ShowPanel. Awake registers the
 * instance, zeroes the container alpha and connects the child button to Hide. ShowPanel fills the
 * name, skill and unlock texts from Language keys built from the id, fades the tip in and raises
 * "WindowChange" with a close callback. Hide fades the tip out, destroys it, and raises
 * "CloseWindow".
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

using XLua;

[Hotfix]
public class UIPetUnlockTip : MonoBehaviour
{
    static UIPetUnlockTip unlockTip;
    private int id;

    private CanvasGroup canvasGroup;
    private Text boxName;
    [SerializeField]
    private LayoutElement[] leTitle;
    [SerializeField]
    private LayoutElement[] leContent;

    static GameAssetRequest request;

    void Awake()
    {
        unlockTip = this;
        canvasGroup = transform.FindChild("container").GetComponent<CanvasGroup>();
        boxName = canvasGroup.transform.FindChild("box/name").GetComponent<Text>();
        canvasGroup.alpha = 0;

        transform.GetComponentInChildren<Button>().onClick.AddListener(Hide);
    }

    void Hide()
    {
        canvasGroup.DOKill();
        // The object is destroyed only after the fade-out finishes; OnDestroy then unloads the
        // prefab asset.
        canvasGroup.DOFade(0, 0.5f).OnComplete(() => Destroy(gameObject));
        BackInfo info = new BackInfo(transform.name);
        EventCenter.Invoke("CloseWindow",info);
    }

    public static IEnumerator Show(int id)
    {
        Global.locked = true;
        if (unlockTip == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Common/PetSkill/UI_PetUnlockTip");

            yield return request;

            Instantiate(request.asset);
        }
        // unlockTip is set by Awake during Instantiate, so it is available here even on the first
        // call.
        unlockTip.ShowPanel(id);
        Global.locked = false;
    }

    private void ShowPanel(int id)
    {
        this.id = id;
        Init();

        canvasGroup.gameObject.SetActive(true);
        transform.SetAsLastSibling();
        // Stops any running fade so it does not compete with the fade-in.
        canvasGroup.DOKill();
        canvasGroup.DOFade(1, 0.5f);
        BackInfo info = new BackInfo(transform.name);
        info.close = () => Hide();
        EventCenter.Invoke("WindowChange", info);
    }

    private void Init()
    {
        boxName.text =Language.GetText(string.Format("Pet.name{0}", id));

        // Every title gets the width of the widest title text, and each content field gets what is
        // left of 510. For example, titles of 90 and 120 become 120 each, and the content becomes
        // 390.
        var width = 0f;
        Text tTitle;
        foreach (var item in leTitle)
        {
            tTitle = item.GetComponent<Text>();
            if (tTitle.preferredWidth > width)
                width = tTitle.preferredWidth;
        }

        foreach (var item in leTitle)
        {
            item.preferredWidth = width;
        }

        leContent[0].preferredWidth = 510 - width;
        leContent[0].GetComponent<Text>().text = Language.GetText(string.Format("Pet.skill{0}",id));
        leContent[1].preferredWidth = 510 - width;
        leContent[1].GetComponent<Text>().text = Language.GetText(string.Format("Pet.Unlock{0}",id));
    }

    void OnDestroy()
    {
        request.Unload();
    }
}
