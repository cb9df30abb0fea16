/*
 * Keeps a short rolling history of recently opened UI windows and invoked events, plus pause and
 * camera state and a start timestamp, in a lazily created singleton, and turns it into a
 * plain-text crash report. Callers feed it through OnUIWindowOpen, OnEventInvoke, SetGameStatus,
 * SetCameraStatus and GameStart. OnGameCrashReport reads that state back together with global
 * user, game-status and build data. Each history is capped and lists its entries oldest first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Org.BouncyCastle.Utilities.Date;

/// <summary>
/// A single history entry: a label stamped with the local time when it was created. ToString prints
/// the time first, in the "u" sortable pattern, then a comma and the label.
/// </summary>
public class CrashInfoNode
{
    public string name;
    public System.DateTime time;

    public CrashInfoNode(string n)
    {
        name = n;
        time = System.DateTime.Now;
    }

    public override string ToString()
    {
        return string.Format("{1},{0}", name, time.ToString("u"));
    }
}

public class GameCrashHelper
{
    private const int MaxUIPathNum = 6;
    private const int MaxEventNum = 20;

    private static GameCrashHelper _instance;
    private Queue<CrashInfoNode> _uiPathQueue;
    private Queue<CrashInfoNode> _eventQueue;

    private long _startTimeMS;

    private bool _isGamePause;
    private CameraStatus _cameraStatus;

    public GameCrashHelper()
    {
        // The constructor argument is only an initial capacity; EnqueueInfoNode is what enforces
        // the size limit.
        _uiPathQueue = new Queue<CrashInfoNode>(MaxUIPathNum);
        _eventQueue = new Queue<CrashInfoNode>(MaxEventNum);
    }

    public static GameCrashHelper Instance
    {
        get
        {
            // Created on first access and marked as not paused. After Clear, the next access
            // starts with empty histories and a zero start time.
            if (_instance == null)
            {
                _instance = new GameCrashHelper();
                _instance.SetGameStatus(false);
            }
            return _instance;
        }
    }

    public bool IsGamePause
    {
        get { return _isGamePause; }
        private set { _isGamePause = value; }
    }

    public CameraStatus CameraStatus
    {
        get { return _cameraStatus; }
        private set { _cameraStatus = value; }
    }

    /// <summary>
    /// Keeps the queue at most capacity long by dropping the oldest entry before adding. With
    /// capacity 6, the seventh window opened pushes out the first.
    /// </summary>
    private void EnqueueInfoNode(Queue<CrashInfoNode> queue, int capacity, CrashInfoNode node)
    {
        if (queue.Count >= capacity)
        {
            queue.Dequeue();
        }
        queue.Enqueue(node);
    }

    /// <summary>
    /// Joins entries oldest first, one per line. An empty queue gives an empty string, so the
    /// report shows only the header and the semicolon.
    /// </summary>
    private string GetQueueSummary(Queue<CrashInfoNode> queue)
    {
        if (queue.Count <= 0) return string.Empty;
        var arr = new string[queue.Count];
        var i = 0;
        foreach (var node in queue)
        {
            arr[i++] = node.ToString();
            if(i >= queue.Count) { break; }
        }
        return string.Join("\n", arr);
    }

    public static void Clear()
    {
        if (_instance == null) return;
        _instance = null;
    }

    public void GameStart()
    {
        _startTimeMS = DateTimeUtilities.CurrentUnixMs();
    }

    /// <summary>
    /// Seconds since the last GameStart call, computed from Unix milliseconds: 90500 ms elapsed
    /// gives 90.5. Before any GameStart the start time is 0, so the value is the time since the
    /// Unix epoch.
    /// </summary>
    public float GameDuration
    {
        get { return (DateTimeUtilities.CurrentUnixMs() - _startTimeMS) / 1000f; }
    }

    public void SetGameStatus(bool isPause)
    {
        IsGamePause = isPause;
    }

    public void SetCameraStatus(CameraStatus status)
    {
        CameraStatus = status;
    }
    
    public void OnUIWindowOpen(string uiName)
    {
        EnqueueInfoNode(_uiPathQueue, MaxUIPathNum, new CrashInfoNode(uiName));
    }

    public string GetUIPath()
    {
        return GetQueueSummary(_uiPathQueue);
    }

    public void OnEventInvoke(string eventName)
    {
        EnqueueInfoNode(_eventQueue, MaxEventNum, new CrashInfoNode(eventName));
    }

    public string GetEventHistory()
    {
        return GetQueueSummary(_eventQueue);
    }

    /// <summary>
    /// Reads through Instance, so it works even when no helper exists yet, though the histories and
    /// duration then reflect a fresh instance.
    /// </summary>
    public static string OnGameCrashReport()
    {
        var stringBuilder = new StringBuilder();
        stringBuilder.AppendFormat("userid:{0};\n", Global.userData.uid);
        stringBuilder.AppendFormat("gameStatus:{0}\n", Global.gameStatus);
        stringBuilder.AppendFormat("cameraStatus:{0}\n", Instance.CameraStatus);

        stringBuilder.AppendFormat("GameCgi:{0}\n", Global.CgiBaseUrl);
        stringBuilder.AppendFormat("crashTime:{0}\n", System.DateTime.Now.ToString("u"));
        stringBuilder.AppendFormat("duration:{0}s\n", Instance.GameDuration);
        stringBuilder.AppendFormat("isPause:{0}\n", Instance.IsGamePause);

        stringBuilder.AppendFormat("buildNumber:{0}\n", GameSettings.Instance.BuildNumber);

        stringBuilder.AppendFormat("uiPath:\n{0};\n", Instance.GetUIPath());
        stringBuilder.AppendFormat("eventHistory:\n{0};\n", Instance.GetEventHistory());

        return stringBuilder.ToString();
    }
}
