/*
 * Debug command handlers that keep their state in PlayerPrefs so it survives restarts. The
 * server-host handler maps a short command to a host, stores it under a debug key and quits the
 * game so the next launch can pick it up. The logger, FPS and language handlers each restore their
 * on-screen object in their constructor when the stored flag is 1, and create or destroy it on
 * command. The chat handler feeds a given number of fake messages, one per frame, into the chat
 * manager as if they had arrived.
 */
using System.Collections;
using System;
using LitJson;
using UnityEngine;
using MessageInfoBase = YIMEngine.MessageInfoBase;
using ChatType = YIMEngine.ChatType;
using TextMessage = YIMEngine.TextMessage;

public class GameCommandCgi
{
    /// <summary>
    /// Host read from the stored debug key; stays null when no key exists.
    /// </summary>
    public string CurHost { get; private set; }

    public GameCommandCgi()
    {
        Load();
    }
    /// <summary>
    /// 处理端口参数
    /// </summary>
    private string HandlePortParam(string host, string port)
    {
        // An empty port leaves the host as is; otherwise it becomes host:port, e.g. port 9000
        // appends :9000.
        if (string.IsNullOrEmpty(port))
            return host;
        else
            return host + ":" + port;
    }
    public static string CustomHostOfLocalCache
    {
        get
        {
            return PlayerPrefs.GetString("Debug.Cgi", string.Empty);
        }
    }

    public bool IsSetCgi()
    {
        return PlayerPrefs.HasKey("Debug.Cgi");
    }

    public void Load()
    {
        if (IsSetCgi())
        {
            CurHost = CustomHostOfLocalCache;
        }
    }

    public void Handle(string cmd)
    {
        if (string.IsNullOrEmpty(cmd))
            return;

        cmd = cmd.ToLower();

        // Reset does nothing when no host is set; otherwise it clears the custom host, deletes and
        // saves the key, then quits.
        if (cmd == "reset")
        {
            if (string.IsNullOrEmpty(CurHost))
                return;
            GameSettings.Instance.SetCustomServerHost(string.Empty);
            PlayerPrefs.DeleteKey("Debug.Cgi");
            PlayerPrefs.Save();
            Utils.QuitGame();
            return;
        }
        string host = string.Empty;
        /// 根据字符串切分获取多个参数
        string[] arryCmds = cmd.Split(' ');
        string cgiCmd = arryCmds[0].Trim().ToLower();
        string port = arryCmds.Length < 2 ? string.Empty : arryCmds[1];


        switch (cgiCmd)
        {
            case "release":
                host = "release.game-server.example:8080";
                break;
            case "test":
                host = HandlePortParam("test.game-server.example", port);
                break;
            case "wg":
                host = "wg.game-server.example:8080";
                break;
            case "syhm":
                host = HandlePortParam("syhm.game-server.example:8080", port);
                break;
            case "pre":
                host = "203.0.113.10:8080";
                break;
            case "php":
                host = "192.168.0.53:8080/" + port;
                break;
            default:
                break;
        }

        // Quitting only when the host changes avoids a restart for a repeated command.
        if (host == CurHost)
            return;

        CurHost = host;
        PlayerPrefs.SetString("Debug.Cgi", CurHost);
        PlayerPrefs.Save();
        Utils.QuitGame();
    }
}

public class GameCommandLog
{
    private bool _openStatus = false;
    private GameObject _go;

    public GameCommandLog()
    {
        InitStatus();
    }

    private void InitStatus()
    {
        // Only a stored value of 1 counts as on.
        _openStatus = PlayerPrefs.GetInt("Debug.Logger", 0) == 1;
        if (_openStatus)
            CreateReporter();
    }

    private void CreateReporter()
    {
        // Writes the flag even when called from InitStatus, so the logger stays on across launches
        // until CloseLogger runs.
        PlayerPrefs.SetInt("Debug.Logger", 1);
        // Logging stays enabled in the editor regardless of the flag.
        Debug.enabled = Application.isEditor || _openStatus;
        _go = GameDebuger.Instance.InstGameobject("Reporter", true);
    }

    public void Handle()
    {
        // Only turns the logger on; turning it off goes through CloseLogger.
        if (!_openStatus)
        {
            _openStatus = true;
            CreateReporter();
        }
    }

    public void CloseLogger()
    {
        if (!_openStatus)
            return;

        _openStatus = false;
        PlayerPrefs.SetInt("Debug.Logger", 0);
        Debug.enabled = Application.isEditor || _openStatus;
        GameDebuger.DestroyGo(_go);
    }
}

public class GameCommandFPS
{
    private bool _openStatus = false;
    private GameObject _go;

    public GameCommandFPS()
    {
        InitStatus();
    }

    private void InitStatus()
    {
        _openStatus = PlayerPrefs.GetInt("Debug.FPS", 0) == 1;
        if (_openStatus)
            DisplayFPS();
    }

    private void DisplayFPS()
    {
        PlayerPrefs.SetInt("Debug.FPS", 1);
        _go = GameDebuger.Instance.InstGameobject("FPSDisplay", true);
    }

    /// <summary>
    /// Toggles the display; the state is inverted last since HideFPS only acts while the old state
    /// is still true.
    /// </summary>
    public void HandleCMD()
    {
        if (_openStatus)
            HideFPS();
        else
            DisplayFPS();

        _openStatus = !_openStatus;
    }

    private void HideFPS()
    {
        if (!_openStatus)
            return;

        PlayerPrefs.SetInt("Debug.FPS", 0);
        GameDebuger.DestroyGo(_go);
    }
}

public class GameCommandLANG
{
    private bool _openStatus = false;
    private GameObject _go;

    public GameCommandLANG()
    {
        InitStatus();
    }

    private void InitStatus()
    {
        _openStatus = PlayerPrefs.GetInt("Debug.LanguageSelector", 0) == 1;
        if (_openStatus)
            DisplaySelector();
    }

    private void DisplaySelector()
    {
        PlayerPrefs.SetInt("Debug.LanguageSelector", 1);
        _go = GameDebuger.Instance.InstGameobject("LanguageSelector", true);
    }

    /// <summary>
    /// Toggles the selector, showing or hiding it depending on the current state.
    /// </summary>
    public void HandleCMD()
    {
        if (_openStatus)
            HideSelector();
        else
            DisplaySelector();

        // Flipped after the call because HideSelector returns early unless _openStatus is still true.
        _openStatus = !_openStatus;
    }

    public void HideSelector()
    {
        if (!_openStatus)
            return;

        PlayerPrefs.SetInt("Debug.LanguageSelector", 0);
        GameDebuger.DestroyGo(_go);
    }
}

public class GameCommandChat
{
    public GameCommandChat() { }

    public void Handle(string cmd)
    {
        int count;

        try
        {
            // Non-numeric text throws and is ignored; a null string converts to 0 and sends
            // nothing.
            count = Convert.ToInt32(cmd);
        }
        catch (Exception)
        {
            return;
        }

        // GameCommandChat is not a MonoBehaviour, so the coroutine is started through
        // CoroutineProxy.
        CoroutineProxy.Start(ThrowMsg(count));
    }

    IEnumerator ThrowMsg(int count)
    {
        int i = 0;

        while (i < count)
        {
            TextMessage msg = new TextMessage();
            msg.Content = ProcessMsg(string.Format("test_{0}", i));

            // The target is chosen in priority order: an open private chat, then union chat, then
            // the match room panel, else the global room.
            if (UIMyPrivateChat.ChatingUid > 0)
            {
                // For a private chat the message looks incoming: received by this user, sent by
                // the chat partner.
                msg.ChatType = ChatType.PrivateChat;
                msg.RecvID = Global.userData.uid.ToString();
                msg.SenderID = UIMyPrivateChat.ChatingUid.ToString();
            }
            else if (MyChatMgr.instance.isUnionChating)
            {
                msg.ChatType = ChatType.RoomChat;
                msg.RecvID = MyChatMgr.instance.GetRoomId(MyChatMgr.RoomType.union);
            }
            else if (MonoSingleton<RoomChatMgr>.Instance.isShowingChatPanel)
            {
                msg.ChatType = ChatType.RoomChat;
                msg.RecvID = MyChatMgr.instance.GetRoomId(MyChatMgr.RoomType.match);
            }
            else
            {
                msg.ChatType = ChatType.RoomChat;
                msg.RecvID = MyChatMgr.instance.GetRoomId(MyChatMgr.RoomType.global);
            }

            MyChatMgr.instance.OnRecvMessage(msg);

            // One message per frame, so a large count spreads across many frames.
            yield return null;

            i++;
        }
    }

    string ProcessMsg(string msg)
    {
        JsonData info = new JsonData();
        info["nick"] = "test";
        // Random.Range with ints excludes the max, so heads are 0 to 29 and stars 1 to 129.
        info["headUrl"] = string.Format("head/{0}", UnityEngine.Random.Range(0, 30));
        info["vip"] = UnityEngine.Random.value > 0.5f;
        info["star"] = UnityEngine.Random.Range(1, 130);
        info["sex"] = UnityEngine.Random.value > 0.5f ? "m" : "f";
        info["recordTime"] = Utils.ConvertUTCDateTimeInt(DateTime.Now);

        JsonData json = new JsonData();
        json["msg"] = msg;
        // The profile goes in ext, encoded by Utils.EncodeChatData, beside the plain msg text.
        json["ext"] = Utils.EncodeChatData(info.ToJson());

        return json.ToJson();
    }

}
