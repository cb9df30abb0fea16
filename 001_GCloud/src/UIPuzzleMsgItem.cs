/*
 * One row in the puzzle message list. The caller sets the type, which picks the direction icon,
 * then the piece id and time text. Init then fills in the nickname, VIP state, sex and head, and
 * builds the news line from a localized format chosen by type. System messages show a localized
 * name instead of the sender's.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIPuzzleMsgItem : MonoBehaviour
{
    public Sprite[] sp;
    private int Id;
    private int mType;
    public Text news;
    public Text time;
    public Image sentType;
    public HeadImage head;
    public NickAndIconsUtil nick;

    [HideInInspector]
    public int picId
    {
        get
        {
            return Id;
        }
        set
        {
            Id = value;
        }
    }

    [HideInInspector]
    public string farFromNow
    {
        set
        {
            time.text = value;
        }
    }

    [HideInInspector]
    public int type
    {
        get
        {
            return mType;
        }
        set
        {
            mType = value;
            // Send uses sp[1] and every other type uses sp[0], so sp needs at least two sprites.
            if (value == PuzzleMsgType.Send)
            {
                sentType.sprite = sp[1];
            }
            else
            {
                sentType.sprite = sp[0];
            }
            sentType.SetNativeSize();
        }
    }

    public void Init(FriendData data)
    {
        NickAndIconsUtil.NickInfo info = new NickAndIconsUtil.NickInfo(DisposeName(data.name), 6);
        info.SetVipStatus(data.isVip, true, false);
        info.SetSex(data.sex);
        nick.Init(info);
        head.SetHead(0, data.headUrl, null);
        // The chosen format gets the nickname as {0} and the piece id as {1}; the "news0" key is
        // used only for Send.
        string format = type != PuzzleMsgType.Send ? Language.GetText("UI.Puzzle.msg.news") : Language.GetText("UI.Puzzle.msg.news0");
        news.text = string.Format(format, info.Nick, picId);
    }

    private string DisposeName(string name)
    {
        // System messages ignore the given name and show a localized one.
        if (type == PuzzleMsgType.SentBySystem)
        {
            name = Language.GetText("UI.FreeSpins.Boom");
        }
        return name;
    }
}
