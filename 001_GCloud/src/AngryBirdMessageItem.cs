/*
 * Fills one row of the message list from a JSON entry. The friend's head image and name come from
 * FriendMgr by fuid, the time is shown relative to now, and the text uses a localized template
 * chosen by the entry's type. A null entry blanks the row. The row's button passes fuid to
 * onFriendCick.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AngryBirdMessageItem : MonoBehaviour
{
    public UnityAction<int> onFriendCick;

    public HeadImage head;
    public Text content;
    public Text time;
    public Button friendBtn;

    /// <summary>
    /// Set by SetData and passed to onFriendCick when the button is clicked.
    /// </summary>
    private int fuid;

    public void SetData(JsonData json)
    {
        if (json != null)
        {
            this.fuid = JsonUtils.GetInt(json, "fuid", 0);
            FriendData friend = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(fuid);
            this.head.SetHead(friend.headUrl);

            string nick = Utils.ShortenNick(friend.name, 8);

            this.time.text = Utils.GetTimeStringBeforeNow(JsonUtils.GetInt(json, "time", 0));
            string type = JsonUtils.GetString(json, "type", string.Empty);
            // The template key ends with type; the template gets the nick, shortened to 8, as {0}
            // and the id as {1}.
            this.content.text = string.Format(Language.GetText("AngryBird.message.content_" + type), nick, JsonUtils.GetInt(json, "id", 0));
            // The button shows only when canShot is non-zero.
            this.friendBtn.gameObject.SetActive(JsonUtils.GetInt(json, "canShot", 0) != 0);
        }
        else
        {
            this.head.SetHead(1, string.Empty);
            this.time.text = string.Empty;
            this.content.text = string.Empty;
            this.friendBtn.gameObject.SetActive(false);
        }
    }

    public void OnFriendClick()
    {
        if (onFriendCick != null)
        {
            onFriendCick(this.fuid);
        }
    }
}
