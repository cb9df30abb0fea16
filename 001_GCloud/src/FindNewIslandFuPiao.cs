/*
 * Shows the signed-in user's head image, taken from global user data, once at startup.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FindNewIslandFuPiao : MonoBehaviour {

    /// <summary>
    /// Serialized so it can be set in the inspector; no code here assigns it.
    /// </summary>
    [SerializeField]
    private HeadImage headImage;

    private void Start()
    {
        headImage.SetHead(Global.userData.head, Global.userData.headUrl, null);
    }
}
