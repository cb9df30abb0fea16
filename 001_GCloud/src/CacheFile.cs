/*
 * Loads a JSON config into Data. It tries the persistent-data copy first, then the bundled
 * Resources copy, and keeps a copy only if its stored signed name equals the requested
 * signedFileName. Otherwise it downloads from the CDN with up to two attempts. A downloaded result
 * is stamped with the game version, signed name and UTC time and written to the persistent copy,
 * so the next Request accepts it without downloading. In the editor it is also written into the
 * project's Resources folder. Request is a coroutine, and Data holds a usable result only after it
 * finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;
using UnityEngine;

public class CacheFile
{
    /// <summary>
    /// These keys are written into the stored JSON; FileNameKey is compared with signedFileName to
    /// decide whether a cached copy is current.
    /// </summary>
    public const string VersionKey = "version";
    public const string FileNameKey = "CacheFile_fileName";
    public const string UpdateTimeKey = "CacheFile_updateTime";

    JsonData mData;
    public JsonData Data
    {
        get
        {
            return mData;
        }
        private set
        {
            mData = value;
        }
    }

    public IEnumerator Request(string fileName, string signedFileName, string url="")
    {
        // With no url given, it is built from the CDN root plus "config/" and the signed name.
        url = !string.IsNullOrEmpty(url) ? url : Global.CdnUrl + "config/" + signedFileName;
        var toDirPath = Path.Combine(Application.persistentDataPath, "Config");
        FileEx.EnsureDirectoryExist(toDirPath);
        var fullFileName = Path.Combine(toDirPath, fileName);
        var cacheText = string.Empty;
        if (File.Exists(fullFileName))
        {
            cacheText = File.ReadAllText(fullFileName);
            if (Debug.enabled)
            {
                Debug.Log(string.Format("[CacheFile] Read file[{0}] from PersistentDataPath.", fileName));
            }
        }
        if (string.IsNullOrEmpty(cacheText))
        {
            // Resources lookup drops the extension; for example "items.json" loads "Config/items".
            var localText = Resources.Load<TextAsset>("Config/" + Path.GetFileNameWithoutExtension(fileName));
            if (localText != null && !string.IsNullOrEmpty(localText.text))
            {
                cacheText = localText.text;
            }
            if (Debug.enabled)
            {
                Debug.Log(string.Format("[CacheFile] Read file[{0}] from Resources.", fileName));
            }
        }

        if (!string.IsNullOrEmpty(cacheText))
        {
            try
            {
                // A parse error is only logged, which leaves Data as it was.
                Data = JsonMapper.ToObject(cacheText);
            }
            catch (Exception e)
            {
                Debug.LogError(e.StackTrace);
            }
            if (Data != null)
            {
                var localSignedFileName = JsonUtils.GetString(Data, FileNameKey);
                if (localSignedFileName != signedFileName)
                {
                    if (Debug.enabled)
                    {
                        Debug.Log(string.Format("[CacheFile] File[{0}] is out of date.", localSignedFileName));
                    }
                    // A mismatched signed name counts as stale; clearing Data forces the download
                    // below.
                    Data = null;
                }
                else
                {
                    // A current cache returns without rewriting the file.
                    yield break;
                }
            }
        }
        if (Data == null || Application.isEditor)
        {
            yield return TryDownload(url, 2);
        }

        if (Data != null)
        {
            // The stamps let the next Request recognise this copy as current.
            Data[VersionKey] = Global.fullVersion;
            Data[FileNameKey] = signedFileName;
            Data[UpdateTimeKey] = Utils.ConvertUTCDateTimeInt(DateTime.UtcNow);
            FileEx.WriteAllText(fullFileName, JsonMapper.ToJson(Data), Encoding.UTF8);
            if (Debug.enabled)
            {
                Debug.Log("[CacheFile] Config file has saved to " + fullFileName);
            }

            if (Application.isEditor)
            {
                // Also saves into the project's Resources/Config folder, so the bundled fallback
                // holds the latest copy.
                var toSaveFile = System.Environment.CurrentDirectory.Replace("\\", "/") + "/Assets/Resources/Config/" + fileName;
                FileEx.WriteAllText(toSaveFile, JsonMapper.ToJson(Data), Encoding.UTF8);
            }
        }
        else
        {
            Debug.LogError(string.Format("[CacheFile] Load config file {0} error!", fileName));
        }
    }

    /// <summary>
    /// With retryTimes = 2 the loop runs twice. A network or parse error moves on to the next
    /// attempt, and a successful parse stops at once.
    /// </summary>
    IEnumerator TryDownload(string url, int retryTimes)
    {
        while (retryTimes-- > 0)
        {
            var www = new WWW(url);
            var time = Time.time;
            while (!www.isDone)
            {
                // A timeout ends the whole download with no further attempts.
                if (Time.time - time >= Config.LoadBundleConfigTimeout)
                {
                    Debug.LogError("Load Config Timeout:" + url);
                    yield break;
                }
                // Waits one frame between isDone checks.
                yield return 0;
            }
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("download config file fail," +
                               "url=", url, ", error=", www.error);
            }
            else
            {
                try
                {
                    Data = JsonMapper.ToObject(www.text);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.StackTrace);
                    continue;
                }
                yield break;
            }
        }
    }
}
