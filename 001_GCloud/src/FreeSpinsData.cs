/*
 * Holds one friend's free-spin entry read from JSON and turns its pending get and send flags into
 * one-shot callbacks. Parse loads both flags and resets isGot. A later assignment to get or send
 * fires the matching action if that flag was 1.
 */
using LitJson;
using System;

public class FreeSpinsData
{
    public System.Action OnGetSpins;
    public System.Action OnSendSpins;

    public int      uid;
    public string   name;
    public int      cur_pic;
    public int      cur_flag;
    public string   fbpic;
    public int      get
    {
        get { return _get; }
        set
        {
            // Whatever value is assigned, the stored flag ends at 0 and isGot becomes true, so a
            // second assignment no longer fires the callback.
            if (OnGetSpins != null && get == 1)
            {
                OnGetSpins();
            }

            _get = 0;
            isGot = true;
        }
    }
    public int      send
    {
        get { return _send; }
        set
        {
            if (OnSendSpins != null && send == 1)
            {
                OnSendSpins();
            }

            _send = 0;
        }
    }
    public bool isGot;
    public string platformUid;
    int _get;
    int _send;

    public void Parse(JsonData json)
    {
        uid         = JsonUtils.GetInt(   json, "uid",	    0);
        name		= JsonUtils.GetString(json, "name",	    string.Empty);
        cur_pic		= JsonUtils.GetInt(   json, "cur_pic",  0);
        cur_flag	= JsonUtils.GetInt(   json, "cur_flag", 0);
        fbpic		= JsonUtils.GetString(json, "fbpic",   string.Empty);
        _get		= JsonUtils.GetInt(   json, "get",      0);
        _send		= JsonUtils.GetInt(   json, "send",     0);
        platformUid = JsonUtils.GetString(json, "siteuid",  string.Empty);
        isGot       = false;
    }

    public void CleanEvent()
    {
        // Subtracting a delegate from itself removes its whole invocation list, so each loop
        // clears its action in a single pass.
        while (OnGetSpins != null)
        {
            OnGetSpins -= OnGetSpins;
        }

        while (OnSendSpins != null)
        {
            OnSendSpins -= OnSendSpins;
        }
    }
}
