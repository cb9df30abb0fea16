/*
 * Puts the given text into a benefit row's first child Text, then waits one frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIVIPItem : MonoBehaviour
{
    public IEnumerator Init(string str)
    {
        var txt = this.GetComponentInChildren<Text>();
        txt.text = str;
        yield return null;
    }
}
