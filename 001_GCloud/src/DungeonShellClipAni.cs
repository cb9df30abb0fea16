/*
 * Shows sp[0] to sp[3] in turn on the Image, advancing once every period frames.
 */
using UnityEngine;
using UnityEngine.UI;
public class DungeonShellClipAni : MonoBehaviour {
    public Image shell;
    public Sprite[] sp;
    private int i = 0;
    public int period = 6;

    void Update () {
        if (Time.frameCount % period == 0) {
            shell.sprite = sp[i];
            i++;
            // Index wraps after four, so sp needs at least four sprites.
            if (i == 4)
                i = 0;
        }
    }
	
}
