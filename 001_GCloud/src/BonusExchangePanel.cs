/*
 * Shows a popup where the player enters a bonus code and sends it to the server. Show loads and
 * instantiates the panel prefab once, keeping the instance and its asset request in statics, then
 * ShowInternal announces the window and opens the popup. OnExchange first offers the text to
 * GameDebuger as a command; otherwise it locks the controls and runs Submit, which posts the code,
 * turns the returned ret value into a tip, and unlocks the controls again once the reply is
 * handled.
 */
using LitJson;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BonusExchangePanel : MonoBehaviour
{
    private static BonusExchangePanel mInstance;

    private static GameAssetRequest request;

    public Popup popup;

    public InputField inputField;
    public Button exchangButton;
    public Button fanPageButton;

    public Button closeButton;

    public GameObject content;

    public SkeletonGraphic spineAni;

    private void Awake()
    {
        closeButton.onClick.AddListener(HideInternal);
        exchangButton.onClick.AddListener(OnExchange);
        fanPageButton.onClick.AddListener(ToFansPage);
        popup.independent = true;
        if (Global.platform == Platform.Tencent)
        {
            fanPageButton.gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        // Unloads the prefab asset loaded by Show, through the shared static request.
        request.Unload();
    }

    public static IEnumerator Show()
    {
        // Only the first call loads the prefab; later calls reuse the cached instance and go
        // straight to ShowInternal.
        if (mInstance == null)
        {
            Global.locked = true;
            request = GameAssets.LoadAsync<GameObject>("Settings/BonusExchangePanel");
            yield return request;
            GameObject obj = Instantiate(request.asset as GameObject);
            mInstance = obj.GetComponent<BonusExchangePanel>();
            Global.locked = false;
        }

        yield return mInstance.ShowInternal();
    }

    public IEnumerator ShowInternal()
    {
        BackInfo back = new BackInfo(name);
        // Routing the back action to HideInternal makes it close the panel the same way as the
        // close button.
        back.close = HideInternal;
        EventCenter.Invoke("WindowChange", back);
        // Controls are unlocked on every show, since Submit locks them until the server replies.
        inputField.interactable = true;
        exchangButton.interactable = true;
        SettingsPanel.OnChildShow(true);
        yield return popup.Show();
    }

    private void HideInternal()
    {
        BackInfo back = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", back);
        SettingsPanel.OnChildHide(true);
        CoroutineProxy.Start(popup.Hide());
    }

    public void OnExchange()
    {
        if (string.IsNullOrEmpty(inputField.text))
        {
            return;
        }

        // Text accepted as a debug command is cleared and never sent to the server.
        if (GameDebuger.ExcuteCommand(inputField.text))
        {
            inputField.text = string.Empty;
            return;
        }
        inputField.interactable = false;
        exchangButton.interactable = false;
        CoroutineProxy.Start(Submit(inputField.text));
    }

    public void ToFansPage()
    {
        Utils.ToFansPage();
    }

    private IEnumerator Submit(string text)
    {
        WWWForm form = new WWWForm();
        form.AddField("code", text);
        HTTPOperation request = HTTP.Submit("code/reward/", form);
        yield return request;
        JsonData json = request.GetJsonData();
        int ret = JsonUtils.GetRequestRet(json);

        string message = string.Empty;
        // A ret of 0 shows rewardDesc, closes this panel and the settings panel, then passes the
        // whole reply to RewardMgr.
        if (ret == 0)
        {
            message = JsonUtils.GetString(json, "rewardDesc", string.Empty);
            TopTip.Show(message);
            HideInternal();
            SettingsPanel.Hide();
            MonoSingleton<RewardMgr>.Instance.ShowRewardForTotalValue(json);
        }
        else
        {
            switch (ret)
            {
                case 1:
                    message = Language.GetText("BonusExchange.exchanged");
                    break;
                case -1:
                case -3:
                    message = Language.GetText("BonusExchange.invalidCode");
                    break;
                case -2:
                    message = Language.GetText("BonusExchange.errorTime");
                    break;
                case -4:
                    message = Language.GetText("BonusExchange.exchangedFull");
                    break;
                // Any code not listed, such as 2, calls BadNetwork and leaves message empty, so no
                // tip is shown below.
                default:
                    NetUtils.BadNetwork();
                    break;
            }

            if (!string.IsNullOrEmpty(message))
            {
                TopTip.Show(message);
            }
        }
        // Runs after both branches, so the field is cleared and unlocked for the next code.
        inputField.text = string.Empty;
        inputField.interactable = true;
        exchangButton.interactable = true;
    }
}
