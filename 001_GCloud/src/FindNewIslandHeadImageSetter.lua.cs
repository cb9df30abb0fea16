/*
 * Shows the current user's head image and head URL once on start.
 */
using UnityEngine;

public class FindNewIslandHeadImageSetter : MonoBehaviour
{
    [SerializeField]
    private HeadImage headImage;

    private void Start()
    {
        headImage.SetHead(Global.userData.head, Global.userData.headUrl, null);
    }
}
