/*
 * Drives the look of one recall reward box from a three-valued status. The Status setter maps each
 * status to a fixed on/off pattern for an effect object, a number label and a tick object.
 * Assigning the status it already holds does nothing. _currentStatus starts at the enum's zero
 * value, so assigning that value first applies no pattern.
 */
using UnityEngine;
using UnityEngine.UI;

[XLua.Hotfix]
public class RecallGiftBox : MonoBehaviour
{
    [SerializeField]
    private GameObject effect;
    [SerializeField]
    private Text text;
    [SerializeField]
    private GameObject gou;

    public RecallGiftBoxStatus Status
    {
        get
        {
            return _currentStatus;
        }
        set
        {
            // This early exit stops repeated assignments from toggling the objects again, and it
            // also leaves the objects as authored when the zero value is assigned first.
            if (value == _currentStatus)
            {
                return;
            }
            switch (value)
            {
                case RecallGiftBoxStatus.CannotGet:
                    CanNotGet();
                    break;
                case RecallGiftBoxStatus.CanGet:
                    CanGet();
                    break;
                case RecallGiftBoxStatus.Got:
                    Got();
                    break;
                default:
                    break;
            }
            // The value is stored after the visuals change; a value outside the three cases is
            // still stored without touching any object.
            _currentStatus = value;
        }
    }

    private RecallGiftBoxStatus _currentStatus;

    private void Awake()
    {
    }

    private void Start()
    {
    }

    /// <summary>
    /// 变成可以领取的状态
    /// </summary>
    private void CanGet()
    {
        ShowEffect( true);
        ShowNumber( true);
        ShowGou( false);
    }
    /// <summary>
    /// 变成不可以领取的状态
    /// </summary>
    private void CanNotGet()
    {
        ShowEffect( false);
        ShowNumber( true);
        ShowGou( false);
    }
    /// <summary>
    /// 已经领取了
    /// </summary>
    private void Got()
    {
        ShowEffect( false);
        ShowNumber( false);
        ShowGou( true);
    }

    /// <summary>
    /// 显示特效
    /// </summary>
    /// <param name="show">If set to <c>true</c> show.</param>
    private void ShowEffect( bool show = true)
    {
        effect.SetActive( show);
    }

    private void ShowNumber( bool show = true)
    {
        text.gameObject.SetActive( show);
    }

    private void ShowGou( bool show = true)
    {
        gou.SetActive( show);
    }

    /// <summary>
    /// Writes the integer's decimal text into the label; visibility stays under ShowNumber, so a
    /// number set while the status is Got stays hidden.
    /// </summary>
    private void SetNumber(int number)
    {
        text.text = number.ToString();
    }


}
