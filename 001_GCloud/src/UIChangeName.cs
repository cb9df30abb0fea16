/*
 * Shows a rename popup and submits the entered nickname to the server. Init loads and instantiates
 * the popup prefab once and keeps it as a shared instance. It then stores the caller's callback
 * and waits on the popup's show coroutine. Change, called from the UI, runs ChangeUserName, which
 * checks the input and posts it. On success it updates the local nickname, fires the callback and
 * hides the popup.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIChangeName : MonoBehaviour
{
    private static UIChangeName mInstance;
    /// <summary>
    /// Held for the lifetime of the shared instance so that OnDestroy can unload the loaded asset.
    /// </summary>
    private static GameAssetRequest request;

    public Popup popUp;
    public InputField inputField;
    private UnityAction OnChanged;

    public static IEnumerator Init(UnityAction onChanged)
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Common/UI/UI_ChangeName");
            yield return request;
            
            mInstance = GameObject.Instantiate(request.asset as GameObject).GetComponent<UIChangeName>();
        }
        // Set on every call, so a repeated Init replaces the previous caller's callback.
        mInstance.OnChanged = onChanged;
        yield return mInstance.Show();
    }

    public void OnDestroy()
    {
        OnChanged = null;
        request.Unload();
    }

    IEnumerator Show()
    {
        yield return popUp.Show();
    }

    public void Hide()
    {
        StartCoroutine(popUp.Hide());
    }

    public void Change()
    {
        StartCoroutine(ChangeUserName());
    }

    IEnumerator ChangeUserName()
    {
        string newName = inputField.text;

        WWWForm form = new WWWForm();
        form.AddField("name", newName);
        form.AddField("cur_flag", 1);
        form.AddField("cur_pic", Global.userData.head);

        // An empty name only shows a tip; no request is sent and the popup stays open.
        if (newName.Length == 0)
        {
            TopTip.Show(Language.GetText("UI.menu.changename.noInput"), 2f, null);
        }
        else
        {
            // Global.locked is set only while the request is pending and is cleared before the
            // response is read.
            Global.locked = true;
            var operation = HTTP.Submit("userinfo/update", form);
            yield return operation;
            Global.locked = false;

            JsonData json = operation.GetJsonData();
            if (JsonUtils.GetRequestRet(json) != 0)
            {
                NetUtils.BadNetwork();
            }
            else
            {
                PlayerPrefs.SetString("HasChangeName", "true");
                TopTip.Show(Language.GetText("UI.menu.changename.changeSuccess"), 2f, null);

                Global.userData.nick = newName;

                if (OnChanged != null)
                {
                    OnChanged();
                }

                Hide();
            }
        }
    }
}
