/*
 * Asks the user to confirm using an item against a target uid and sends that request to the
 * server. Show lazily loads and caches the popup like its siblings, stores the uid and name on the
 * instance, and fills the notice text. OnUseClick posts "puid" to "tongji/use/" and handles the
 * returned code: success updates the stored count, raises "OnWantedUse", closes, opens
 * UIWantedShare with the same name and records a daily task; the no-item code zeroes the count and
 * opens UIWantedBuy. Global.loadingActive stays set while the request runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIWantedUse : MonoBehaviour
{
    private static UIWantedUse mInstance;
    public Popup popup;
    public Text text;
    private string wanteduid = string.Empty;
    private string wantedName = string.Empty;
    private static GameAssetRequest request;

    /// <summary>
    /// Codes read from the server reply; any other non-zero code counts as a failed attempt.
    /// </summary>
    enum WantedResult
    {
        success = 0,
        onWanted = -2001,
        noWanted = -2002
    }

    [SerializeField]
    private Animator animator;



    public static IEnumerator Show(string uid,string tName)
    {
        if (mInstance == null)
        {
            yield return 0;
            request = GameAssets.LoadAsync<GameObject>("Wanted/UI_Wanted_Use");
            yield return request;
            GameObject prefab = request.asset as GameObject;
            GameObject gameObject = GameObject.Instantiate(prefab);
            mInstance = gameObject.GetComponent<UIWantedUse>();
        }
        yield return 0;
        // Stored on the instance because OnUseClick reads them later, after the user presses the
        // button.
        mInstance.wanteduid = uid;
        mInstance.wantedName = tName;
        mInstance.text.text = string.Format(Language.GetText("UI.Wanted.UseNotice"),Utils.ShortenNick(mInstance.wantedName));
        yield return mInstance.ShowInternal();
    }

    private IEnumerator ShowInternal()
    {
        yield return popup.Show();
        BackInfo backInfo = new BackInfo(name);
        backInfo.close = OnCloseClick;
        EventCenter.Invoke("WindowChange", backInfo);
    }

    public void OnCloseClick()
    {
        PlayHideAnimation();
        StartCoroutine(popup.Hide());
        BackInfo backInfo = new BackInfo(name);
        backInfo.isCleanList = true;
        EventCenter.Invoke("CloseWindow", backInfo);
    }

    public void OnUseClick()
    {
        // Cleared again either on success or after the loop ends.
        Global.loadingActive = true;
        WWWForm form = new WWWForm();
        form.AddField("puid", wanteduid);
        StartCoroutine(UseWanted(form));
    }

    IEnumerator UseWanted(WWWForm form)
    {
        int attempts = 3;
        // Unrecognised codes decrement attempts and resubmit; the two known error codes leave
        // through the break at the loop's end. Example: replies -1, -1, -1 take attempts 3, 2, 1,
        // 0 and end the loop.
        while (attempts > 0)
        {
            HTTPOperation op = HTTP.Submit("tongji/use/", form);
            yield return op;

            // Reset after every response, whatever the code.
            UIBadman.canRequest = true;

            LitJson.JsonData jsonData = op.GetJsonData();
            int code = JsonUtils.GetRequestRet(jsonData);

            if (code == (int)WantedResult.onWanted)
            {
                TopTip.Show(Language.GetText("UI.BadGuys.tip.onWanted"));
            }
            else if (code == (int)WantedResult.noWanted)
            {
                Global.userData.Wanted.Value = 0;
                TopTip.Show(Language.GetText("UI.BadGuys.tip.noWanted"));
                CoroutineProxy.Start(UIWantedBuy.Show("msgCenter"));
                OnCloseClick();
            }
            else if (code == 0)
            {
                // The current count is passed as the fallback value for the "tongjiling" field.
                Global.userData.Wanted.Value = JsonUtils.GetInt(jsonData, "tongjiling", Global.userData.Wanted.ValueInt);

                EventCenter.Invoke("OnWantedUse", wanteduid);

                OnCloseClick();
                Global.loadingActive = false;

                // The share popup receives the same name that was shown in this popup.
                CoroutineProxy.Start(UIWantedShare.Show(wantedName));

                // Waits one frame before recording the daily task.
                yield return 0;

                // 今日任务进度
                EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "useWanted"));
                // Leaves the coroutine so the attempts check below is skipped; the loading flag
                // was already cleared.
                yield break;
            }
            else
            {
                attempts--;
                continue;
            }

            break;
        }

        // Reached as zero only after three unrecognised codes in a row.
        if (attempts == 0)
        {
            NetUtils.BadNetwork();
        }
        Global.loadingActive = false;
    }

    void OnDestroy()
    {
        request.Unload();
    }

    private void PlayHideAnimation()
    {
        // Fired in OnCloseClick before the popup hide starts.
        animator.SetTrigger("xiaoshi");
    }
}
