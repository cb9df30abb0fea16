/*
 * One selectable flag tile: SetFlagImage stores its flag number, sprite and click callback, and a
 * click switches the background to the selected sprite before passing the tile to that callback.
 */
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;
public class UIUnionFlagItem : MonoBehaviour
{
    public Image FlagImage;
    public Image FlagBg;
    public Button SelfBtn;

    public Sprite FlagSelectSprite;
    public Sprite FlagNoSelectSprite;
    private UnityAction<UIUnionFlagItem> _clickCallBack;

    public int Flag = 1;

    void Awake()
    {
        SelfBtn.onClick.AddListener(OnClickBtn);
    }

    /// <summary>
    /// 设置FlrImg
    /// </summary>
    /// <param name="flag"></param>
    /// <param name="clickCallBack"></param>
    public void SetFlagImage(int flag, UnityAction<UIUnionFlagItem> clickCallBack = null)
    {
        // The callback is replaced on every call; with none passed, a click only changes the
        // background.
        _clickCallBack = clickCallBack;
        Flag = flag;
        FlagImage.sprite = UnionManager.Instance.Utils.GetUnionFlage(flag);
    }

    /// <summary>
    /// 设置FlagBg
    /// </summary>
    /// <param name="isSelected"></param>
    public void SetFlageBg(bool isSelected)
    {
        FlagBg.sprite = !isSelected ? FlagNoSelectSprite : FlagSelectSprite;
    }

    public void OnClickBtn()
    {
        SetFlageBg(true);
        if (_clickCallBack != null)
        {
            _clickCallBack(this);
        }
    }
}
