/*
 * Holds one page of handbook portraits, seven islands per page, and shows each image lit or greyed
 * depending on whether HandbookMgr reports its island as lit.
 */
using UnityEngine;
using UnityEngine.UI;

public class HandbookPage : MonoBehaviour
{
    [SerializeField]
    private int _page;

    [SerializeField]
    private Image[] items;

    public Sprite[] awakeEffect;

    public int Page { get { return _page; } }

    public Sprite this[int index]
    {
        get
        {
            if (index < 0 || items == null || index >= items.Length)
                return new Sprite();
            return items[index].sprite;
        }
    }

    public void SetImgsColor(Material material)
    {
        for (int i = 0, imax = items.Length; i < imax; i++)
        {
            // Island ids start at 1, so on page 1 the slot at index 2 maps to island 1*7+2+1 = 10.
            items[i].color = HandbookMgr.Instance.IsLighten(Page * 7 + i + 1) ? Color.white : new Color(.3f, .3f, .3f);
            items[i].material = HandbookMgr.Instance.IsLighten(Page * 7 + i + 1) ? material : null;
        }
    }
}
