using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using LitJson;
using YIM;

public class GameCommand
{
    public static string Fps = "@FPS";
    public static string Language = "@LANG";
    public static string Logger = "@LOG";
    public static string Cgi = "@CGI";
    public static string envTest = "TRANSFOR_ENV_TEST";
    public static string envPrd = "Transfo_env_prd";
    public static string Chat = "@CHAT";
    public static string PayEnv = "@PAYENVTEST";

    private static GameObject FPSGo;
    private static GameObject LanguageGo;
    private static GameObject LoggerGo;

    private static int mShowFPS = -1;
    private static int mShowLanguage = -1;
    private static int mShowLogger = -1;
    public static string mTestCgi;

    public static bool showFPS
    {
        get
        {
            if (mShowFPS == -1)
            {
                mShowFPS = PlayerPrefs.GetInt("Debug.FPS", 0);
            }

            return mShowFPS != 0;
        }
        set
        {
            if (showFPS == value)
            {
                return;
            }
            mShowFPS = value ? 1 : 0;
            PlayerPrefs.SetInt("Debug.FPS", mShowFPS);
            PlayerPrefs.Save();
        }
    }

    public static bool showLanguage
    {
        get
        {
            if (mShowLanguage == -1)
            {
                mShowLanguage = PlayerPrefs.GetInt("Debug.LanguageSelector", 0);
            }

            return mShowLanguage != 0;
        }
        set
        {
            if (showLanguage == value)
            {
                return;
            }
            mShowLanguage = value ? 1 : 0;
            PlayerPrefs.SetInt("Debug.LanguageSelector", mShowLanguage);
            PlayerPrefs.Save();
        }
    }

    public static bool showLogger
    {
        get
        {
            if (mShowLogger == -1)
            {
                mShowLogger = PlayerPrefs.GetInt("Debug.Logger", 0);
            }

            return mShowLogger != 0;
        }
        set
        {
            if (showLogger == value)
            {
                return;
            }
            mShowLogger = value ? 1 : 0;
            PlayerPrefs.SetInt("Debug.Logger", mShowLogger);
            PlayerPrefs.Save();

            if (showLogger)
            {
                Application.Quit();
            }
        }
    }

    public static string testCgi
    {
        get
        {
            if (mTestCgi == null)
            {
                mTestCgi = PlayerPrefs.GetString("Debug.Cgi", string.Empty);
            }

            return mTestCgi;
        }
        set
        {
            if (value.ToLower() == "reset")
            {
                if (string.IsNullOrEmpty(testCgi))
                {
                    TopTip.Show("Cgi未修改，无需重置。");
                }
                else
                {
                    PlayerPrefs.DeleteKey("Debug.Cgi");
                    Application.Quit();
                }

                return;
            }

            string newCgi = string.Empty;
            if (!string.IsNullOrEmpty(value))
            {
                string[] data = value.Split(' ');
                if (data.Length >= 1)
                {
                    data[0] = data[0].Trim().ToLower();
                    string port = data.Length >= 2 ? data[1] : string.Empty;
                    if (!string.IsNullOrEmpty(port))
                    {
                        port = ":" + port;
                    }

                    switch (data[0])
                    {
                        case "test":
                            newCgi = "test.gameserver.example" + port;
                            break;
                        case "wg":
                            newCgi = "wg.gameserver.example" + port;
                            break;
                        case "syhm":
                            newCgi = "main.gameserver.example" + port;
                            break;
                        case "php":
                            if (data.Length >= 2)
                            {
                                newCgi = string.Format("php.gameserver.example/{0}/", data[1].Trim());
                            }
                            break;
                    }
                }
            }

            if (!string.IsNullOrEmpty(newCgi))
            {
                if (newCgi == testCgi)
                {
                    TopTip.Show("要修改的Cgi与当前Cgi相同，无需修改。");
                }
                else
                {
                    mTestCgi = newCgi;
                    PlayerPrefs.SetString("Debug.Cgi", mTestCgi);
                    PlayerPrefs.Save();
                    Application.Quit();
                }
            }
            else
            {
                TopTip.Show("错误的命令。");
            }
        }
    }

    public static void Initialize()
    {
        if (showFPS && FPSGo == null)
        {
            FPSGo = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/FPSDisplay")) as GameObject;
            UnityEngine.Object.DontDestroyOnLoad(FPSGo);
        }

        if (showLanguage && LanguageGo == null)
        {
            LanguageGo = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/LanguageSelector")) as GameObject;
            UnityEngine.Object.DontDestroyOnLoad(LanguageGo);
        }

        if (showLogger && LoggerGo == null)
        {
            LoggerGo = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Logger")) as GameObject;
            UnityEngine.Object.DontDestroyOnLoad(LoggerGo);
        }
    }

    public static bool ExcuteCommand(string commandText)
    {
        bool handled = true;
        string upperText = commandText.ToUpper();
        if (upperText == Fps)
        {
            OnFps();
        }
        else if (upperText == Language)
        {
            OnLanguage();
        }
        else if (upperText == Logger)
        {
            OnLogger();
        }
        else if (upperText.StartsWith(Cgi + " "))
        {
            OnCgi(commandText);
        }
        else if (upperText.StartsWith(Chat + " "))
        {
            ThrowTestMsg(commandText);
        }
        else
        {
            handled = false;
        }

        return handled;
    }

    public static void OnFps()
    {
        showFPS = !showFPS;

        if (showFPS && FPSGo == null)
        {
            FPSGo = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/FPSDisplay")) as GameObject;
            UnityEngine.Object.DontDestroyOnLoad(FPSGo);
        }
        else if (!showFPS && FPSGo != null)
        {
            UnityEngine.Object.Destroy(FPSGo);
        }
    }

    public static void OnLanguage()
    {
        showLanguage = true;

        if (LanguageGo == null)
        {
            LanguageGo = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/LanguageSelector")) as GameObject;
            UnityEngine.Object.DontDestroyOnLoad(LanguageGo);
        }
    }

    public static void OnLogger()
    {
        showLogger = true;

        if (LoggerGo == null)
        {
            LoggerGo = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Logger")) as GameObject;
            UnityEngine.Object.DontDestroyOnLoad(LoggerGo);
        }
    }

    private static void OnCgi(string commondText)
    {
        testCgi = commondText.Substring(Cgi.Length).Trim();
    }

    private static void ThrowTestMsg(string commondText)
    {
        commondText = commondText.Substring(Chat.Length);
        commondText = commondText.Trim();
        int count = 0;
        try
        {
            count = Convert.ToInt32(commondText);
        }
        catch (Exception)
        {
            return;
        }
        CoroutineProxy.Start(ThrowMsg(count));
    }

    private static IEnumerator ThrowMsg(int count)
    {
#if UNITY_EDITOR || UNITY_IPHONE || UNITY_ANDROID
        for (int i = 0; i < count; ++i)
        {
            TextMessage msg = new TextMessage();
            msg.ChatType = YIM.ChatType.GroupChat;

            msg.Content = ProcessMsg(string.Format("test_{0}", i));
            MyChatMgr.instance.OnRecvMessage(msg);
            yield return null;
        }
#else
        yield break;
#endif 
    }

    private static string ProcessMsg(string msg)
    {
#if UNITY_EDITOR || UNITY_IPHONE || UNITY_ANDROID
        LitJson.JsonData data = new LitJson.JsonData();
        data["nick"] = "testNick";
        data["headUrl"] = "head0";
        data["vip"] = false;
        data["star"] = 0;
        data["msg"] = msg;
        return data.ToJson();
#else
        return string.Empty;
#endif 
    }
}
