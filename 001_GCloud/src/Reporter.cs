using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On-screen log of the debug build (made by the @LOG command): keeps the latest log lines and
/// draws them when ReporterGUI's OnGUI asks.
/// </summary>
public class Reporter : MonoBehaviour
{
    private const int MaxLines = 40;
    private const float LineHeight = 20f;

    private readonly Queue<string> _lines = new Queue<string>();

    private void OnEnable()
    {
        Application.logMessageReceivedThreaded += OnLog;
    }

    private void OnDisable()
    {
        Application.logMessageReceivedThreaded -= OnLog;
    }

    private void OnLog(string condition, string stacktrace, LogType type)
    {
        // Logs may arrive from other threads.
        lock (_lines)
        {
            _lines.Enqueue(type == LogType.Log ? condition : type + ": " + condition);
            while (_lines.Count > MaxLines)
                _lines.Dequeue();
        }
    }

    public void OnGUIDraw()
    {
        lock (_lines)
        {
            float y = 0f;
            foreach (string line in _lines)
            {
                GUI.Label(new Rect(0f, y, Screen.width, LineHeight), line);
                y += LineHeight;
            }
        }
    }
}
