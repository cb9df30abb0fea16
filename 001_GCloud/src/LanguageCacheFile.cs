/*
 * Keeps a text file for each language under the persistent data path in step with a signed remote
 * file. Request rebuilds the lookup tables and takes the signed name from the user's language
 * config. Outside the editor, Request then starts SynlanguageNew when the name recorded in the
 * cached file differs. SynlanguageNew downloads the text, appends the signed name and a version
 * line, and writes the result. ReadLanguageFile loads that cache, but when its version line
 * doesn't match the running version it discards the cache and uses the bundled Resources copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public class LanguageCacheFile
{
    private static readonly bool isDebug;
    /// <summary>
    /// Key of the line appended to each downloaded file that records which signed file it came
    /// from; GetCachedFileName reads it back.
    /// </summary>
    private static readonly string fileNameKey = "Language.fileMD5";
    /// <summary>
    /// Key of the appended version line; ReadLanguageFile drops the cache when its value differs
    /// from Global.fullVersion.
    /// </summary>
    private static readonly string versionKey = "Language.version";
    private string versionCachekey = string.Empty;
    private string currentfileName;
    /// <summary>
    /// Built by Request from the language config and compared with the cached name to decide
    /// whether a download is needed.
    /// </summary>
    private string signedFileName;
    /// <summary>
    /// Maps each language to its download URL, read by SynlanguageNew.
    /// </summary>
    private Dictionary<string, string> urlDict = new Dictionary<string, string>();
    /// <summary>
    /// Maps each language to its expected signed file name; a language missing here is never
    /// downloaded.
    /// </summary>
    private Dictionary<string, string> fileNameDict = new Dictionary<string, string>();
    
    [System.Diagnostics.DebuggerHidden]
    public IEnumerator SynlanguageNew(string language, int index = 0)
    {
        if (!fileNameDict.ContainsKey(language))
        {
            yield break;
        }
        string signedName = fileNameDict[language];
        string content = string.Empty;
        var fileName = this.GetCachedFileName(language);
        // A matching name means the cache already holds this signed file, so no download happens.
        if (!string.IsNullOrEmpty(fileName) && fileName == signedName)
        {
            yield break;
        }
        var www = new WWW(this.urlDict[language]);
        yield return www;
        // On a failed download nothing is written, so the cache keeps its previous state.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
            yield break;
        }
        else
        {
            content = www.text;
        }
        string filePath;
        try
        {
            // Line breaks inside the values are escaped so each appended entry stays on a single
            // line of the key = value text.
            content = content + string.Format("{0} = {1}\n", fileNameKey, signedName.Replace(Environment.NewLine, @"\n"));
            content = content + string.Format("{0} = {1}\n", versionKey, this.versionCachekey.Replace(Environment.NewLine, @"\n") + "." + GameSettings.Instance.versionCode);
            // In the editor the text is also written into the project's Resources folder, the path
            // ReadLanguageFile loads as its fallback; the persistent copy below is written in
            // every case.
            if (Application.isEditor)
            {
                string path = Environment.CurrentDirectory.Replace(@"\", "/") + "/Assets/Resources/Localization/" + language;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                filePath = Path.Combine(path, "Language.txt");
                FileEx.WriteAllText(filePath, content, System.Text.Encoding.UTF8);
            }
            filePath = Path.Combine(Application.persistentDataPath, "Localization");
            filePath = Path.Combine(filePath, language);
            filePath = Path.Combine(filePath, "Language.txt");
            FileEx.WriteAllText(filePath, content, System.Text.Encoding.UTF8);
            this.DebugLog("语言文件 （" + language + "):同步完成");
        }
        catch (Exception exception)
        {
            Debug.LogError(exception.StackTrace);
        }
    }

    public string GetCachedFileName(string languageType)
    {
        string str = string.Empty;
        // The current language's texts are already loaded, so the name comes from Language instead
        // of a file read.
        if (languageType == Language.CurrentLanguage)
        {
            str = Language.GetText(fileNameKey);
        }
        else
        {
            Dictionary<string, string> dictionary = this.ReadLanguageFile(languageType);
            // A missing or empty entry comes back as an empty string, which SynlanguageNew treats
            // as out of date and downloads.
            if (!dictionary.TryGetValue(fileNameKey, out str) || string.IsNullOrEmpty(str))
            {
                Debug.LogWarning("The key \"" + fileNameKey + "\"doesn't exist or is empty.");
                str = string.Empty;
            }
        }
        return str;
    }

    public Dictionary<string, string> ReadLanguageFile(string languageType)
    {
        Dictionary<string, string> texts = new Dictionary<string, string>();
        string path = Path.Combine(Application.persistentDataPath, "Localization");
        // This is the "Language.txt" file that SynlanguageNew writes.
        path = Path.Combine(path, languageType + "/Language.txt");
        // True means loading the bundled Resources copy; it stays true when no cached file exists.
        bool flag = true;
        if (File.Exists(path))
        {
            string text = File.ReadAllText(path);
            text = SpecialLanguage.ReplaceTexts(text);
            TextParser.Parse(text, ref texts, false);
            // Texts from SpecialLanguage are merged into the parsed file before the version check.
            Utils.MergeDictionary<string, string>(texts, SpecialLanguage.GetTexts(), true);
            string cachedVersion = string.Empty;
            if (!texts.ContainsKey(versionKey))
            {
                cachedVersion = string.Empty;
            }
            else
            {
                cachedVersion = texts[versionKey];
            }
            string currentVersion = Global.fullVersion;
            // A cache written for a different version is emptied and deleted, and the bundled copy
            // is loaded in its place.
            if (cachedVersion != currentVersion)
            {
                flag = true;
                texts.Clear();
                File.Delete(path);
            }
            else
            {
                flag = false;
            }
        }
        if (flag)
        {
            TextAsset asset = Resources.Load<TextAsset>("Localization/" + languageType + "/Language");
            if (asset != null)
            {
                string resourceText = SpecialLanguage.ReplaceTexts(asset.text);
                TextParser.Parse(resourceText, ref texts, false);
                Utils.MergeDictionary<string, string>(texts, SpecialLanguage.GetTexts(), true);
            }
            else
            {
                Debug.LogError("读取资源失败.");
            }
            Resources.UnloadAsset(asset);
            asset = null;
        }
        return texts;
    }

    public void CheckPathIsExists(string language)
    {
        string path = Path.Combine(Application.persistentDataPath, "Localization");
        path = Path.Combine(path, language);
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
            this.DebugLog(string.Format("[LanguageCacheFile] LanguageCacheFile files[{0}] create", path));
        }
    }

    public void DebugLog(string message)
    {
        if (LanguageCacheFile.isDebug)
        {
            Debug.Log("[[LanguageCacheFile log]]------" + message);
        }
    }

    public void Init()
    {
        CoroutineProxy.Start(this.Request());
    }

    [System.Diagnostics.DebuggerHidden]
    public IEnumerator Request()
    {
        float startTime = Time.time;
        this.urlDict = new Dictionary<string, string>();
        this.fileNameDict = new Dictionary<string, string>();
        if (string.IsNullOrEmpty(Global.userData.languageConfig))
        {
            yield break;
        }
        // Every part after the first '_' is appended to signedFileName's current value and joined
        // back with '_': a config of "a_b_c" adds "b_c".
        string[] array = Global.userData.languageConfig.Split(new char[]
		{
			'_'
		});
        for(int i = 1; i < array.Length; i++)
        {
            string text = array[i];
            if (i != array.Length - 1)
            {
                this.signedFileName = this.signedFileName + text + "_";
            }
            else
            {
                this.signedFileName += text;
            }
        }
        string path = Path.Combine(Application.persistentDataPath, "Localization");
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
            Debug.Log(string.Format("[LanguageCacheFile] LanguageCacheFile files[{0}] create", path));
        }
        // The editor ensures a folder for each language key in urlDict; a device ensures one only
        // for the current language.
        if (Application.isEditor)
        {
            IEnumerator<KeyValuePair<string, string>> enumerator = this.urlDict.GetEnumerator();
            while(enumerator.MoveNext())
            {
                KeyValuePair<string, string> current = enumerator.Current;
                this.CheckPathIsExists(current.Key);
            }
        }
        else
        {
            this.CheckPathIsExists(Language.CurrentLanguage);
        }
        if (!Application.isEditor)
        {
            // Only devices sync, and only when the cached name differs from the signed one.
            string cachedFileName = this.GetCachedFileName(Language.CurrentLanguage);
            if (cachedFileName != this.signedFileName)
            {
                CoroutineProxy.Start(this.SynlanguageNew(Language.CurrentLanguage, 1));
            }
        }
        if (Debug.enabled)
        {
            Debug.Log("Load LanguageFile success. . Time: " + (Time.time - startTime).ToString("F4"));
        }
    }
}
