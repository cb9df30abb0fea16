/*
 * On Awake, copies the preferred size of the Image on the parent's second child onto this object's
 * LayoutElement, so layout uses that image's size.
 */
using UnityEngine.UI;
using UnityEngine;
///<summary>
///屏蔽孩子的尺寸变化(如果孩子详情显示不全，锁定自己的显示)
///</summary>
public class ActivityBlock : MonoBehaviour {
    void Awake()
    {
        LayoutElement layoutElement = GetComponent<LayoutElement>();
        Image image = transform.parent.GetChild(1).GetComponent<Image>();
        layoutElement.preferredHeight = image.preferredHeight;
        layoutElement.preferredWidth = image.preferredWidth;
    }
}
