/*
 * Picks a graphics quality level and stores it in PlayerPrefs so it carries across runs. The level
 * getter computes it once: it takes the stored "QualityLevel" if there is one, otherwise it rates
 * the hardware and saves the result. RecordFPS measures the real frame rate and proposes a level.
 * It writes that level to "QualityLevel" only after the same proposal has come up across several
 * runs, tracked by "NewQualityLevel" and the counter "SetQualityLevelTimes". SetAntiAliasing reads
 * the level. ReduceResolution and WaitForCompletion are meant to be used together: one requests a
 * smaller resolution and the other waits for it to apply.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeviceQuality
{
    public enum Level
    {
        /// <summary>
        /// Zero marks "not yet computed" and is also what PlayerPrefs.GetInt returns for a missing
        /// key.
        /// </summary>
        Undefine = 0,
        Low,
        Medium,
        High
    }

    /// <summary>
    /// Static cache; once it holds a real level, the getter stops reading PlayerPrefs for the rest
    /// of the run.
    /// </summary>
    private static Level mLevel;

    public static Level level
    {
        get
        {
            if (mLevel == Level.Undefine)
            {
                mLevel = Level.High;

                if (PlayerPrefs.HasKey("QualityLevel"))
                {
                    // A stored value is trusted as is; if it is 0, the cache stays Undefine and
                    // the getter repeats this on the next read.
                    mLevel = (Level)PlayerPrefs.GetInt("QualityLevel");
                    return mLevel;
                }

                // Screen area relative to 1280x720; for example 1920x1080 gives 2.25.
                float factor = Screen.width * Screen.height / 1280f / 720f;

                // Any single weak spec is enough to force Low.
                if (SystemInfo.systemMemorySize < 800 ||
                    SystemInfo.processorCount <= 3 ||
                    SystemInfo.graphicsMemorySize < 300 ||
                    SystemInfo.supportsStencil <= 0 ||
                    !SystemInfo.supportsImageEffects)
                {
                    mLevel = Level.Low;
                }
                else if (SystemInfo.systemMemorySize >= 1600 &&
                         SystemInfo.processorCount >= 4 &&
                         SystemInfo.graphicsMemorySize / (1f + (factor - 1f) * 0.25f) > 400f)
                {
                    mLevel = Level.High;
                }
                else
                {
                    mLevel = Level.Medium;
                }

                if (Debug.enabled)
                {
                    Debug.Log("[DeviceQuality] Level:" + mLevel);
                }

                PlayerPrefs.SetInt("QualityLevel", (int)mLevel);
                // The counter starts at 1 for this hardware-based choice.
                PlayerPrefs.SetInt("SetQualityLevelTimes", 1);
            }
            return mLevel;
        }
    }

    public static IEnumerator RecordFPS()
    {
        float TrackTime = 60.0f;
        List<int> frameRate = new List<int>();
        // The first 10 seconds are skipped, then each frame for 60 seconds records its instant
        // rate rounded up.
        yield return new WaitForSeconds(10);
        float startTime = Time.time;
        do
        {
            frameRate.Add(Mathf.CeilToInt(1.0f / Time.deltaTime));
            yield return null;
        }
        while (Time.time - startTime < TrackTime);

        // Starts at High and drops one step for each threshold missed, reaching Low at most. The
        // average uses integer division; with a target of 60, an average of 45 is below 51 but not
        // below 36, giving Medium.
        Level tempLevel = Level.High;

        int averageFrame = 0;
        int maxFrame = 0;
        int temp = 0;
        for (int i = 0; i < frameRate.Count; i++)
        {
            temp = frameRate[i];
            averageFrame += temp;
            maxFrame = temp > maxFrame ? temp : maxFrame;
        }

        if (averageFrame / frameRate.Count < Config.TargetFrameRate * 0.85f)
        {
            tempLevel--;
        }

        if (averageFrame / frameRate.Count < Config.TargetFrameRate * 0.6f)
        {
            tempLevel--;
        }

        if (Debug.enabled)
        {
            Debug.Log("Next Login QualityLevel: " + tempLevel);
            Debug.Log("MaxFrame: " + maxFrame);
            Debug.Log("AverageFrame: " + averageFrame / frameRate.Count);
        }

        // Reads 0 (Undefine) if never set, which never equals a measured level, so a first run
        // always takes the branch that restarts the count.
        Level preLevel = (Level)PlayerPrefs.GetInt("NewQualityLevel");
        int times;

        if (preLevel != tempLevel)
        {
            PlayerPrefs.SetInt("NewQualityLevel", (int)tempLevel);
            // A new proposal restarts the count at 1.
            times = 1;
        }
        else
        {
            Level curLevel = (Level)PlayerPrefs.GetInt("QualityLevel");
            times = PlayerPrefs.GetInt("SetQualityLevelTimes");
            times++;

            // When the same proposal has repeated until the count reaches 3 and it differs from
            // the saved level, it becomes the saved level and the counter resets. The cached
            // mLevel is not updated, so the getter returns the new level only once the static
            // state is reset, such as on the next run.
            if (times >= 3 && curLevel != preLevel)
            {
                PlayerPrefs.SetInt("QualityLevel", (int)tempLevel);
                times = 0;
            }
        }

        PlayerPrefs.SetInt("SetQualityLevelTimes", times);
    }

    public static void SetAntiAliasing()
    {
        // Low gets no multisampling; Medium and High get 2x.
        QualitySettings.antiAliasing = level < Level.Medium ? 0 : 2;
    }

    public static void ReduceResolution()
    {
        // Dividing both sides by the smaller ratio keeps the aspect ratio and brings one side to
        // its target: 1080x1920 gives factor 1.6875 and a result of 640x1138.
        float factor = Mathf.Min(Screen.width / 640f, Screen.height / 960f);

        Screen.SetResolution(Mathf.RoundToInt(Screen.width / factor), Mathf.RoundToInt(Screen.height / factor), true);
    }

    /// <summary>
    /// Screen.SetResolution applies later, so this yields frames until either dimension matches
    /// 640x960 or 0.5 seconds pass, then waits one more end of frame.
    /// </summary>
    public static IEnumerator WaitForCompletion()
    {
        float startTime = Time.time;

        do
        {
            yield return null;
        }
        while (Screen.width != 640 && Screen.height != 960 && Time.time - startTime < 0.5f);

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Writes the device, GPU, CPU and feature-support values that SystemInfo reports to the log,
    /// one line per value.
    /// </summary>
    private void LogSystemInfo()
    {
        Debug.Log("SystemInfo.deviceModel=" + SystemInfo.deviceModel);
        Debug.Log("SystemInfo.deviceName=" + SystemInfo.deviceName);
        Debug.Log("SystemInfo.deviceType=" + SystemInfo.deviceType);
        Debug.Log("SystemInfo.graphicsDeviceID=" + SystemInfo.graphicsDeviceID);
        Debug.Log("SystemInfo.graphicsDeviceName=" + SystemInfo.graphicsDeviceName);
        Debug.Log("SystemInfo.graphicsDeviceVendor=" + SystemInfo.graphicsDeviceVendor);
        Debug.Log("SystemInfo.graphicsDeviceVendorID=" + SystemInfo.graphicsDeviceVendorID);
        Debug.Log("SystemInfo.graphicsDeviceVersion=" + SystemInfo.graphicsDeviceVersion);
        Debug.Log("SystemInfo.graphicsMemorySize=" + SystemInfo.graphicsMemorySize);
        Debug.Log("SystemInfo.graphicsShaderLevel=" + SystemInfo.graphicsShaderLevel);
        Debug.Log("SystemInfo.maxTextureSize=" + SystemInfo.maxTextureSize);
        Debug.Log("SystemInfo.npotSupport=" + SystemInfo.npotSupport);
        Debug.Log("SystemInfo.operatingSystem=" + SystemInfo.operatingSystem);
        Debug.Log("SystemInfo.processorCount=" + SystemInfo.processorCount);
        Debug.Log("SystemInfo.processorType=" + SystemInfo.processorType);
        Debug.Log("SystemInfo.supportedRenderTargetCount=" + SystemInfo.supportedRenderTargetCount);
        Debug.Log("SystemInfo.supports3DTextures=" + SystemInfo.supports3DTextures);
        Debug.Log("SystemInfo.supportsAccelerometer=" + SystemInfo.supportsAccelerometer);
        Debug.Log("SystemInfo.supportsComputeShaders=" + SystemInfo.supportsComputeShaders);
        Debug.Log("SystemInfo.supportsGyroscope=" + SystemInfo.supportsGyroscope);
        Debug.Log("SystemInfo.supportsImageEffects=" + SystemInfo.supportsImageEffects);
        Debug.Log("SystemInfo.supportsInstancing=" + SystemInfo.supportsInstancing);
        Debug.Log("SystemInfo.supportsLocationService=" + SystemInfo.supportsLocationService);
        Debug.Log("SystemInfo.supportsRenderTextures=" + SystemInfo.supportsRenderTextures);
        Debug.Log("SystemInfo.supportsRenderToCubemap=" + SystemInfo.supportsRenderToCubemap);
        Debug.Log("SystemInfo.supportsShadows=" + SystemInfo.supportsShadows);
        Debug.Log("SystemInfo.supportsSparseTextures=" + SystemInfo.supportsSparseTextures);
        Debug.Log("SystemInfo.supportsStencil=" + SystemInfo.supportsStencil);
        Debug.Log("SystemInfo.systemMemorySize=" + SystemInfo.systemMemorySize);
    }
}
