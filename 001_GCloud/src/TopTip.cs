/*
 * Keeps at most one notice on screen through s_current. Initialize loads the prefab and must
 * finish before any Show. ShowForever destroys the current notice before making a new one, and
 * Show adds a timed hide.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A one-line notice at the top of the popup layer, hidden after its duration or, when shown
/// forever, by its owner. A new notice replaces the one showing.
/// </summary>
public class TopTip : MonoBehaviour
{
    private static GameObject s_prefab;
    private static TopTip s_current;

    [SerializeField] private Text _message;

    private System.Action _onHide;

    public static IEnumerator Initialize()
    {
        var request = GameAssets.LoadAsync<GameObject>("Common/TopTip");
        yield return request;
        s_prefab = request.asset as GameObject;
    }

    public static TopTip Show(string message, float duration = 2f, System.Action onHide = null)
    {
        var tip = ShowForever(message);
        tip._onHide = onHide;
        // The timer runs on the tip itself, so a tip destroyed early by a newer one loses it.
        tip.StartCoroutine(tip.HideLater(duration));
        return tip;
    }

    public static TopTip ShowForever(string message)
    {
        if (s_current != null)
        {
            // The replaced tip's onHide runs here, as it would on expiry.
            s_current.Hide();
        }
        s_current = Instantiate(s_prefab, Global.canvas.popup.adaptive, false).GetComponent<TopTip>();
        s_current.transform.SetAsLastSibling();
        s_current.UpdateMessage(message);
        return s_current;
    }

    public void UpdateMessage(string message)
    {
        _message.text = message;
    }

    public void Hide()
    {
        // Hiding a tip that is no longer current leaves the newer one's reference in place.
        if (s_current == this)
        {
            s_current = null;
        }
        Destroy(gameObject);
        if (_onHide != null)
        {
            _onHide();
            // Clearing the callback makes it run at most once.
            _onHide = null;
        }
    }

    private IEnumerator HideLater(float duration)
    {
        yield return new WaitForSeconds(duration);
        Hide();
    }
}
