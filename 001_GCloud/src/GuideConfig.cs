/*
 * Loads tutorial guide settings from two JSON text assets under the Resources folder "GuideConfig"
 * and serves them through a lazily created shared instance. The constructor runs InitData.
 * InitData parses the dialog file into two id-keyed tables, one of dialog entries and one of
 * finger entries, and keeps the guide file as a raw array read from its "_d" key. Id lookups
 * return null for unknown ids. A failed or missing asset is logged, and the data it should have
 * filled stays unloaded.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

public class GuideConfig
{
    private readonly string DialogConfigFileName = "dialogConfig";
    private readonly string GuideConfigFileName = "guideConfig";
    private Dictionary<int, DialogConfigItem> _dialogConfigs = new Dictionary<int, DialogConfigItem>();
    private Dictionary<int, FingerConfigItem> _fingerConfigs = new Dictionary<int, FingerConfigItem>();
    private JsonData[] guideInfos;
    /// <summary>
    /// Created on first read of Instance. The public constructor can still build separate
    /// instances, and each one loads its own copy.
    /// </summary>
    private static GuideConfig _instance;

    public static GuideConfig Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GuideConfig();
            }
            return _instance;
        }
    }
    public GuideConfig()
    {
        InitData();
    }

    public void InitData()
    {
        // The guard checks only the dialog table, so if the dialog file failed to load, a later
        // call retries both loads. InitGuideConfig has its own guard against reading the guide
        // file twice.
        if (_dialogConfigs.Count > 0)
            return;
        InitDialogConfig();
        InitGuideConfig();
    }

    private void InitGuideConfig()
    {
        if (guideInfos != null && guideInfos.Length > 0)
            return;
        JsonData jsonData = ReadJsonData(GuideConfigFileName);
        if (jsonData == null)
        {
            Debug.LogError("GuideConfig Data is Null");
            return;
        }
        guideInfos = JsonUtils.GetArray(jsonData, "_d");
    }

    public JsonData[] GetGuideInfos()
    {
        if (guideInfos == null)
        {
            // Retries only when the array is null, so an empty array from an earlier load is
            // returned as it is.
            InitGuideConfig();
        }
        return guideInfos;
    }


    private void InitDialogConfig()
    {
        if (_dialogConfigs.Count > 0)
            return;
        JsonData jsonData = ReadJsonData(DialogConfigFileName);
        if (jsonData == null)
        {
            Debug.LogError("DialogConfig Data is Null");
            return;
        }
        // Both tables come from the same file: the "dialog" array and the "finger" array.
        ParseDialogConfig(jsonData);
        ParseFingerConfig(jsonData);
    }
    private void ParseDialogConfig(JsonData dialogJson)
    {
        _dialogConfigs.Clear();
        JsonData[] datas = JsonUtils.GetArray(dialogJson, "dialog");
        foreach (JsonData data in datas)
        {
            DialogConfigItem itemData = new DialogConfigItem();
            itemData.Id = JsonUtils.GetInt(data, "id", 0);
            itemData.Pos = JsonUtils.GetFloat(data, "pos", 0);
            itemData.Context = JsonUtils.GetString(data, "content", string.Empty);
            itemData.Dislay = JsonUtils.GetFloat(data, "display", 0);
            // True only when the value is exactly 1; a value of 2 gives false.
            itemData.IsNext = JsonUtils.GetInt(data, "next", 0) == 1;
            string audioName = JsonUtils.GetString(data, "audioName", string.Empty);
            // A name such as "intro" becomes "intro.mp3", and an empty name stays empty.
            itemData.AudioName = !string.IsNullOrEmpty(audioName) ? string.Format("{0}.mp3",audioName) : audioName;
            // With duplicate ids the first entry wins and later ones are dropped. Entries with no
            // "id" all get 0, so only the first of them is kept.
            if (!_dialogConfigs.ContainsKey(itemData.Id))
            {
                _dialogConfigs.Add(itemData.Id, itemData);
            }
        }
    }

    private void ParseFingerConfig(JsonData dialogJson)
    {
        _fingerConfigs.Clear();
        JsonData[] datas = JsonUtils.GetArray(dialogJson, "finger");
        foreach (JsonData data in datas)
        {
            FingerConfigItem itemData = new FingerConfigItem();
            itemData.Id = JsonUtils.GetInt(data, "id", 0);
            itemData.FingerTarget = JsonUtils.GetString(data, "fingerKey", string.Empty);
            itemData.MaskTarget = JsonUtils.GetString(data, "maskkey", string.Empty);
            itemData.ShowDelay = JsonUtils.GetFloat(data, "showDelay", 0);
            // ShowMask is set only when the float equals exactly 1.0; any other value, or a
            // missing key, gives false.
            itemData.ShowMask = JsonUtils.GetFloat(data, "showMask", 0) == 1.0f;
            itemData.DialogId = JsonUtils.GetInt(data, "dialogId", 0);
            string audioName = JsonUtils.GetString(data, "audioName", string.Empty);
            itemData.AudioName = !string.IsNullOrEmpty(audioName) ? string.Format("{0}.mp3", audioName) : audioName;
            if (!_fingerConfigs.ContainsKey(itemData.Id))
            {
                _fingerConfigs.Add(itemData.Id, itemData);
            }
        }
    }

    public JsonData ReadJsonData(string fileName)
    {
        JsonData jsonData = null;
        string jsonString = null;
        #region Resources
        // The extension is stripped because Resources.Load takes paths without one:
        // "dialogConfig.json" would load "GuideConfig/dialogConfig".
        TextAsset asset = Resources.Load<TextAsset>("GuideConfig/" + Path.GetFileNameWithoutExtension(fileName));
        if (asset != null && !string.IsNullOrEmpty(asset.text))
        {
            jsonString = asset.text;
        }
        if (!string.IsNullOrEmpty(jsonString))
        {
            try
            {
                jsonData = JsonMapper.ToObject(jsonString);
            }
            catch (System.Exception e)
            {
                // A parse failure logs only the stack trace, and the method returns null.
                Debug.LogError(e.StackTrace);
            }
        }
        return jsonData;
        #endregion
    }

    public DialogConfigItem GetDialogConfigItem(int configId)
    {
        DialogConfigItem item = null;
        // Also returns null before the dialog file has loaded.
        if (_dialogConfigs.ContainsKey(configId))
        {
            item = _dialogConfigs[configId];
        }
        return item;
    }

    public FingerConfigItem GetFingerConfigItem(int configId)
    {
        FingerConfigItem item = null;
        if (_fingerConfigs.ContainsKey(configId))
        {
            item = _fingerConfigs[configId];
        }
        return item;
    }
}

/// <summary>
/// Holds one entry of the "finger" array. DialogId stores that entry's "dialogId" value, or 0 when
/// the key is absent.
/// </summary>
public class FingerConfigItem
{
    public int Id;
    public string FingerTarget;
    public string MaskTarget;
    public float ShowDelay;
    public bool ShowMask;
    public string AudioName;
    public int DialogId;
}
