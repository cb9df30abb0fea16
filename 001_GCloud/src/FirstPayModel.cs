/*
 * Decides whether the first-purchase offer is available and how many seconds remain in its window.
 * The window is saved under the FirstPay key as an island id and an expiry timestamp separated by
 * a space. The static timeOver caches that expiry for the session until logout resets it.
 */
using UnityEngine;
using System;

public class FirstPayModel
{
    private int islandId;
    private long timeOutstamp;
    public static long timeOver;

    public static bool canShow = false;
    public bool needShow
    {
        get
        {
            // Players on islands below 2 never see the offer.
            if (Global.islandData.islandId < 2) return false;

            bool isOut = false;
            if (HaveKey())
            {
                string date = UserPrefs.GetString("FirstPay", string.Empty);
                // For a stored value such as "3 5000" this gives island 3 and expiry 5000; the
                // second substring keeps the leading space, which long.Parse accepts as
                // whitespace.
                islandId = int.Parse(date.Substring(0, date.IndexOf(" ")));
                timeOutstamp = long.Parse(date.Substring(date.IndexOf(" ")));

                //本地时间戳大于过期时间戳
                isOut = NewDays.LocalTimeStamp > timeOutstamp;
                if (timeOver==0)
                {
                    // Only on the first check of a session, an expired window is renewed for 24
                    // hours (86400 seconds) if the player has since reached a higher island;
                    // otherwise the stored expiry is cached.
                    if (isOut && Global.islandData.islandId > islandId)
                    {
                        isOut = false;
                        timeOver = NewDays.LocalTimeStamp + 24 * 3600;
                        string str = Global.islandData.islandId + " " + timeOver;
                        UserPrefs.SetString("FirstPay", str);
                    }
                    else
                    {
                        timeOver = timeOutstamp;
                    }
                
                }
            }
            else
            {
                int sum = 0;
                for (int i=0;i< Global.islandData.buildings.Length;i++)
                {
                    sum += Global.islandData.buildings[i];
                }
                // With no saved window, the offer starts once building levels sum to at least 20,
                // opening a 24-hour window.
                if(sum >= 20)
                {
                    timeOver = NewDays.LocalTimeStamp + 24 * 3600;
                    string str = Global.islandData.islandId + " " + timeOver;
                    UserPrefs.SetString("FirstPay", str);
                }
                else
                {
                    return false;
                }
            }
            
            return canShow && !isOut;
        }
    }


    public int time
    {
        get
        {
            // Goes negative after expiry; UIFirstPay clamps it at zero for display.
            return (int)(timeOver - NewDays.LocalTimeStamp);
        }
    }


    public bool HaveKey()
    {
        if (UserPrefs.HasKey("FirstPay"))
        {
            string date = UserPrefs.GetString("FirstPay", string.Empty);
            islandId = int.Parse(date.Substring(0, date.IndexOf(" ")));
            timeOutstamp = long.Parse(date.Substring(date.IndexOf(" ")));
            return true;
        }
        return false;
    }

    public bool ShowRedPoint()
    {
        bool needShow = false;
        // Returns true only on the first call of each local calendar day, because the per-day key
        // is set to 1 afterwards.
        string key = "FirstPay" + DateTime.Now.ToShortDateString();

        if (UserPrefs.HasKey(key))
        {
            int a = UserPrefs.GetInt(key,0);
            needShow = a == 0;

        }
        else
        {
            needShow = true;
        }
        UserPrefs.SetInt(key,1);
        return needShow;
    }
}
