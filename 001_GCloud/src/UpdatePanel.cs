/*
 * Checks the server for app updates and then either shows one shared update popup or downloads
 * hot-update patches. CheckUpdate is the entry coroutine: it parses the response, loads one panel
 * instance the first time and keeps it in a static field, configures it through Show, then yields
 * until the panel is inactive or destroyed. The buttons lead to Hide or to the app store, using
 * the app id stored by Show.
 */
using Holoville.HOTween;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XLua;

[Hotfix]
public class UpdatePanel : MonoBehaviour
{
    public Transform panel;

    public Button laterButton;

    public Button updateButton;

    public GameObject updateVersion;

    public GameObject updateApp;

    public CanvasGroup canvasGroup;

    public Text content;

    public Text newVersion;

    public Text oldVersion;

    public Image versionArrows;

    private static UpdatePanel instance;

    /// <summary>
    /// Kept static so OnDestroy can unload the asset the panel came from.
    /// </summary>
    private static GameAssetRequest request;

    private Popup popup;

    private string newAppId;


    private void Awake()
    {
        popup = gameObject.GetComponent<Popup>();
        // Starts transparent so that Show's 0.3 s fade begins from zero.
        canvasGroup.alpha = 0;
    }

    // Use this for initialization
    private void Start()
    {
        laterButton.onClick.AddListener(OnLater);
        updateButton.onClick.AddListener(OnUpdate);
        oldVersion.text = Utils.AddVersionFlag(Global.version);
    }

    private void OnDestroy()
    {
        request.Unload();
    }

    public static IEnumerator CheckUpdate(bool showLoading, bool showToptip)
    {
        var op = HTTP.Submit("appUpdate/check/");
        if (showLoading)
        {
            Global.loadingActive = true;
        }
        yield return op;
        var data = op.GetJsonData();
        // A non-zero ret counts as failure, and the loading flag is cleared on this exit just as
        // on the later ones.
        if (JsonUtils.GetInt(data, "ret") != 0)
        {
            if (showToptip)
            {
                NetUtils.BadNetwork();
            }
            if (showLoading)
            {
                Global.loadingActive = false;
            }
            yield break;
        }
        string version = JsonUtils.GetString(data, "version", string.Empty);
        string minVersion = JsonUtils.GetString(data, "minVersion", string.Empty);
        int versionCode = Utils.GetVersionCode(version);
        int minVersionCode = Utils.GetVersionCode(minVersion);
        string newVersion = JsonUtils.GetString(data, "newVersion", version);
        int newVersionCode = Utils.GetVersionCode(newVersion);
        string newAppId = JsonUtils.GetString(data, "newAppId", string.Empty);
        Global.UpdateUrl = JsonUtils.GetString(data, "update_url", string.Empty);
        // newVersion is not allowed to fall below version: if its code is lower, both take
        // version's values.
        if (newVersionCode < versionCode)
        {
            newVersion = version;
            newVersionCode = versionCode;
        }
        // With both flags set, the threshold becomes newVersion instead of version.
        if (showLoading && showToptip)
        {
            version = newVersion;
            versionCode = newVersionCode;
        }
        // The panel appears when the running version's code is below the threshold, or whenever a
        // new app id is given, even if the version is current.
        if (Utils.GetVersionCode(Global.version) < versionCode || !string.IsNullOrEmpty(newAppId))
        {
            if (instance == null)
            {
                request = GameAssets.LoadAsync<GameObject>("Update/Update");
                yield return request;
                yield return 0;
                var prefab = request.asset as GameObject;
                var go = UnityEngine.Object.Instantiate(prefab);
                instance = go.GetComponent<UpdatePanel>();
            }
            // The update is forced when the running code is at or below minVersionCode: codes 100
            // against 100 force it, but 101 against 100 does not.
            instance.Show(Utils.GetVersionCode(Global.version) <= minVersionCode, newAppId);
            if (showLoading)
            {
                Global.loadingActive = false;
            }
            instance.newVersion.text = Utils.AddVersionFlag(newVersion);
            // Holds the caller until the panel is deactivated or destroyed, so code that yields on
            // CheckUpdate waits for the user.
            do
            {
                yield return 0;
            }
            while (instance != null && instance.gameObject.activeSelf);
        }
        else
        {
            var patchUrl = JsonUtils.GetString(data, "patchUrl", string.Empty);
            var updateList = JsonUtils.GetArray(data, "hotUpdate");
            // Patches are fetched only when the response has both a patch URL and a non-empty
            // hotUpdate list.
            if (!string.IsNullOrEmpty(patchUrl) && updateList != null && updateList.Length > 0)
            {
                yield return HandlePatchUpdate(patchUrl, updateList);
            }
            if (showToptip)
            {
                TopTip.Show(Language.GetText("Update.latestVerison"));
            }
            if (showLoading)
            {
                Global.loadingActive = false;
            }
        }
    }

    private static IEnumerator HandlePatchUpdate(string patchUrl, LitJson.JsonData[] updateList)
    {
        var downloadList = new List<ResourcePatchNode>();
        for (int i = 0; i < updateList.Length; i++)
        {
            var item = updateList[i];
            var md5 = JsonUtils.GetString(item, "md5", string.Empty);
            // Entries whose md5 is already recorded as downloaded are skipped, so repeated checks
            // don't fetch them again.
            if (ResourcePatchMgr.Instance.IsPatchDownloaded(md5))
            {
                continue;
            }
            // The download URL is patchUrl and fileName joined with no separator added.
            downloadList.Add(new ResourcePatchNode(patchUrl + JsonUtils.GetString(item, "fileName", string.Empty), md5, JsonUtils.GetInt(item, "size", 0)));
        }
        bool isDownloading = true;
        ResourcePatchMgr.Instance.DownloadPatchList(downloadList, () => isDownloading = false);
        // The completion callback clears the flag; until then the coroutine yields every frame.
        yield return new WaitWhile(() => isDownloading);
    }

    public void Show(bool forceUpdate, string newAppId)
    {
        // A Show call while the panel is visible is ignored, so the first configuration stays in
        // place.
        if (popup.visible)
        {
            return;
        }
        CoroutineProxy.Start(popup.Show());
        // A new app id takes precedence over forceUpdate; this branch changes neither the later
        // button nor the content text.
        if (!string.IsNullOrEmpty(newAppId))
        {
            this.newAppId = newAppId;
            updateVersion.SetActive(false);
            updateApp.SetActive(true);
        }
        else
        {
            this.newAppId = string.Empty;
            updateVersion.SetActive(true);
            updateApp.SetActive(false);
            laterButton.gameObject.SetActive(!forceUpdate);
            content.text = Language.GetText(forceUpdate ? "Update.forceContent" : "Update.content");
        }
        HOTween.Kill(canvasGroup);
        HOTween.To(canvasGroup, 0.3f, new TweenParms().Prop("alpha", 1));
        // Only an optional update registers a back handler that calls Hide, so a forced panel
        // can't be closed this way.
        if (!forceUpdate)
        {
            BackInfo back = new BackInfo(gameObject.name);
            back.close = Hide;
            EventCenter.Invoke("WindowChange", back);
        }
    }

    private void Hide()
    {
        if (!popup.visible)
        {
            return;
        }
        // CloseWindow pairs with the WindowChange event that Show sends.
        StartCoroutine(popup.Hide());
        HOTween.Kill(canvasGroup);
        BackInfo back = new BackInfo(gameObject.name);
        EventCenter.Invoke("CloseWindow", back);
    }

    private void OnHideComplete()
    {
        gameObject.SetActive(false);
    }

    private void OnLater()
    {
        Hide();
    }

    private void OnUpdate()
    {
        if (!string.IsNullOrEmpty(newAppId))
        {
            Utils.ToAppStore(newAppId);
        }
        else
        {
            Utils.ToAppStore();
        }
    }
}
