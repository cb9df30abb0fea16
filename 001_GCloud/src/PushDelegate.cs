/*
 * Asks iOS players to turn on push notifications once the game starts, or after the newbie guide
 * if one is in progress. The prompt needs the app to report push off and the backend flag on. It
 * is limited to once per day and three times in total, both counted in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.Events;

public class PushDelegate : MonoBehaviour
{
    private static bool background_isOpenPush = false;
    public static bool _isOpenPush = true;
    public static void AddListeners()
    {
        EventCenter.AddListener("GameStart",OnGameStart);
    }

    private static void OnGameStart(object args)
    {
        // A positive guide value defers the check until the guide-finished event.
        if (Global.userData.guide > 0)
        {
            EventCenter.AddListener("NewbieGuideFinish", OnGuideFinish);
        }
        else
        {
            CheckPush();
        }
    }
    
    private void OnDestroy()
    {
        EventCenter.RemoveListener("GameStart", OnGameStart);
        EventCenter.RemoveListener("NewbieGuideFinish", OnGuideFinish);
    }

    private static void OnGuideFinish(object args)
    {
        CheckPush();
    }

    private static void CheckPush()
    {
        // All three must hold: an iPhone, push reported off through SetIsPushOpen, and
        // SetBackgroundStatus last called with 1.
        if (Utils.IsIPhone() && (_isOpenPush == false) && background_isOpenPush)
        {
            if (!todayIsOpened && openedTimes < 3)
            {
                // 询问用户是否打开推送
                OpenPush(Language.GetText("IOS.Push.title"), Language.GetText("IOS.Push.content"), Language.GetText("IOS.Push.yes"), Language.GetText("IOS.Push.no"));
                todayIsOpened = true;
                openedTimes++;
            }
        }
    }

    public static void SetBackgroundStatus(int num)
    {
        if (num != 1)
        {
            Debug.Log("[PushDelegate] background iso is not open push!");
            background_isOpenPush = false;
        }
        else
        {
            Debug.Log("[PushDelegate] background iso is open push!");
            background_isOpenPush = true;
        }
    }

    private static bool todayIsOpened
    {
        get
        {
            // Stores the date of the last prompt, so this reads true only while that string equals
            // Utils.GetDate and turns false on a new day.
            return PlayerPrefs.GetString("Push.todayIsOpen") == Utils.GetDate();
        }
        set
        {
            PlayerPrefs.SetString("Push.todayIsOpen", value ? Utils.GetDate() : string.Empty);
        }
    }

    private static int openedTimes
    {
        get
        {
            // An unset key reads as 0, so a fresh install allows three prompts.
            return PlayerPrefs.GetInt("Push.openedTimes");
        }
        set
        {
            PlayerPrefs.SetInt("Push.openedTimes", value);
        }
    }
	
    public void SetIsPushOpen(string str_IsOpenPush)
    {
        if (str_IsOpenPush.Contains("1") == true)
        {
            Debug.Log("[PushDelegate] iso is open push");
            _isOpenPush = true;
        }
        // This runs after the "1" test, so a string containing both digits leaves push marked off.
        if (str_IsOpenPush.Contains("0") == true)
        {
            Debug.Log("[PushDelegate] iso is not open push");
            _isOpenPush = false;
        }
    }

    private static void OpenPush(string title, string content, string yes, string no)
    {

    }

}
