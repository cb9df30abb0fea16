/*
 * Draws a black label in the screen's top-left corner naming the server environment in use. The
 * component destroys itself when no server host is set. Known hosts map to fixed labels. Hosts
 * starting with the development prefix show the rest of the host, with slashes removed, plus a
 * suffix. Any other host is shown as it is.
 */
using UnityEngine;

public class CGIUtil : MonoBehaviour
{

    string _cgiDisplay = string.Empty;
    Rect cgiRect = new Rect(0, 20, 100, 50);

    void Awake()
    {
        string serverHost = GameSettings.Instance.GetInUseServerHost();
        if (string.IsNullOrEmpty(serverHost))
        {
            Destroy(this);
            return;
        }

        string _serverId = serverHost;
        switch (_serverId)
        {
            case "alpha.example:8200":
                _cgiDisplay = "qa环境";
                break;
            case "beta.example:8300":
                _cgiDisplay = "apple审核环境";
                break;
            case "gamma.example:8080":
                _cgiDisplay = "轻测环境";
                break;
            case "delta.example:8080":
                _cgiDisplay = "测试环境（自有）";
                break;
            default:
                // For example, the prefix followed by "/abc/" shows "abc的开发环境".
                var hasKey = serverHost.StartsWith("192.168.0.53:8080");
                _cgiDisplay = hasKey ? string.Format("{0}的开发环境", serverHost.Replace("192.168.0.53:8080", string.Empty)).Replace("/", string.Empty) : serverHost;
                break;
        }
    }

    void OnGUI()
    {

        GUI.color = Color.black;
        GUI.Label(cgiRect, _cgiDisplay);
    }
}
