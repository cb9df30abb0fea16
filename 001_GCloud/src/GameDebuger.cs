using UnityEngine;

/// <summary>
/// Runs the debug commands typed into the game's text fields (@CGI, @LOG, @FPS, @LANG, @CHAT)
/// and creates the debug tools they show from prefabs under Resources/Prefabs.
/// </summary>
public class GameDebuger
{
    private static GameDebuger s_instance;

    private GameCommandCgi _cgi;
    private GameCommandLog _log;
    private GameCommandFPS _fps;
    private GameCommandLANG _lang;
    private GameCommandChat _chat;

    public static GameDebuger Instance
    {
        get { return GetInstance(); }
    }

    public static GameDebuger GetInstance()
    {
        if (s_instance == null)
        {
            // Set before the commands are made: they restore their saved state and call back here.
            s_instance = new GameDebuger();
            s_instance._cgi = new GameCommandCgi();
            s_instance._log = new GameCommandLog();
            s_instance._fps = new GameCommandFPS();
            s_instance._lang = new GameCommandLANG();
            s_instance._chat = new GameCommandChat();
        }
        return s_instance;
    }

    public void CreateDebugButton()
    {
        InstGameobject("DebugButton", true);
    }

    public GameObject InstGameobject(string prefabName, bool dontDestroyOnLoad)
    {
        GameObject go = Object.Instantiate(Resources.Load<GameObject>("Prefabs/" + prefabName));
        if (dontDestroyOnLoad)
            Object.DontDestroyOnLoad(go);
        return go;
    }

    public static void DestroyGo(GameObject go)
    {
        if (go != null)
            Object.Destroy(go);
    }

    /// <summary>
    /// True when the text was a debug command (case is ignored); other text is left to the caller.
    /// </summary>
    public static bool ExcuteCommand(string commandText)
    {
        GameDebuger debuger = GetInstance();
        string text = commandText.Trim();
        string upperText = text.ToUpper();

        if (upperText == GameCommand.Logger)
            debuger._log.Handle();
        else if (upperText == GameCommand.Fps)
            debuger._fps.HandleCMD();
        else if (upperText == GameCommand.Language)
            debuger._lang.HandleCMD();
        else if (upperText.StartsWith(GameCommand.Cgi + " "))
            debuger._cgi.Handle(text.Substring(GameCommand.Cgi.Length).Trim());
        else if (upperText.StartsWith(GameCommand.Chat + " "))
            debuger._chat.Handle(text.Substring(GameCommand.Chat.Length).Trim());
        else
            return false;

        return true;
    }
}
