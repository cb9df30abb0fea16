/*
 * Displays one row of the damage ranking. Assigning data writes a shortened nick and the damage
 * figure into the Text fields. The other setters and methods adjust layout size, font size, colour
 * and the cannon icon animation.
 */
using UnityEngine;
using UnityEngine.UI;

[XLua.Hotfix]
public class UIDungeonDamageItem : MonoBehaviour
{
    [SerializeField] private Text damage;
    [SerializeField] private Text nick;
    [SerializeField] private GameObject line;
    [SerializeField] private GameObject bg;
    [SerializeField] private Animator cannonIcon;

    private DungeonDamageInfo mData;

    public DungeonDamageInfo data
    {
        set
        {
            mData = value;
            // The name goes through ShortenNick twice: with 5 here, then with 3 inside the
            // userName setter.
            userName = Utils.ShortenNick(mData.name, 5);
            damageNumber = mData.damage;
        }
        get
        {
            return mData;
        }
    }

    public void SetParms(bool showLine,bool showBg,Vector2 preferredSize,int fontSize=20)
    {
        line.SetActive(showLine);
        bg.SetActive(showBg);
        transform.GetComponent<LayoutElement>().preferredWidth = preferredSize.x;
        transform.GetComponent<LayoutElement>().preferredHeight = preferredSize.y;

        nick.fontSize = fontSize;
        damage.fontSize = fontSize;
    }

    public void SetCol(Color32 fontCol)
    {
        nick.color = fontCol;
        damage.color = fontCol;
    }

    public int damageNumber
    {
        set
        {
            damage.text = value.ToString();
        }
    }

    public bool isPlayCannonIconAni
    {
        set
        {
            // Only true has an effect, firing the show trigger; false leaves the Animator
            // untouched.
            if(value)
                cannonIcon.SetTrigger("show");
        }
    }

    public string userName
    {
        set
        {
            nick.text = Utils.ShortenNick(value, 3);
        }
    }

}
