/*
 * One row of the send list: it shows a friend's head, nickname, guild and source icon, and sends
 * that friend a puzzle piece when its button is pressed. UIPuzzleSend fills the row through
 * write-only properties and public fields, and the office setter decides whether the button sends
 * or only shows a notice. SendPuzzle posts the request, closes the send panel and reports the
 * server status.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class UIPuzzleSendItem : MonoBehaviour
{
    public NickAndIconsUtil nick;
    [SerializeField] HeadImage headImg;
    [SerializeField] GameObject btnTextOutline;
    [SerializeField] Button btn;
    [SerializeField] FriendSrcIcon src;

    Color32 blue = new Color32(0, 52, 96, 154);
    Color32 grey = new Color32(58, 47, 47, 255);

    string mName = string.Empty;
    [HideInInspector]
    public string id = string.Empty;
    [HideInInspector]
    public string siteuid = string.Empty;

    public GameObject union;
    public Text unionName;
    public Image unionFlag;

    public FriendType friendType
    {
        set
        {
            if (value == FriendType.FBandTencent)
            {
                src.SetIcon();
            }
            src.gameObject.SetActive(FriendType.FBandTencent == value);
        }
    }
    /// <summary>
    /// Only 1 enables sending; any other value wires the button to a notice and switches the button
    /// image's grey status and the outline colour to grey. Listeners are cleared first because
    /// pooled rows are filled again with new values.
    /// </summary>
    public int office
    {
        set
        {
            bool openly = value == 1;
            btn.onClick.RemoveAllListeners();
            if (openly)
            {
                btn.onClick.AddListener(Send);
            }
            else
            {
                btn.onClick.AddListener(UIPuzzleTopTip.NotOfficNotice);
            }
            Utils.SetImageGreyStatus(btn.GetComponent<Image>(), openly);
            btnTextOutline.GetComponentInChildren<Shadow>(true).effectColor = openly ? blue : grey;
        }
    }

    public string headUrl
    {
        set
        {
            headImg.SetHead(0, value);
        }
    }
    void Send()
    {
        StartCoroutine(SendPuzzle());
    }

    IEnumerator SendPuzzle()
    {
        var form = new WWWForm();
        form.AddField("uid", Global.userData.uid);
        form.AddField("friend", id);
        form.AddField("platformid", siteuid);

        var op = HTTP.Submit(URLs.SendPuzzle, form);
        yield return op;
        var data = op.GetJsonData();
        int status = int.Parse(data["status"].ToString());
        // The panel is hidden before the status is handled, whatever the result.
        UIPuzzleSend.mInstance.Hide();

        // For status 5100 the failing ids under result.error become property names joined by
        // full-width commas, e.g. two ids give "A，B" once the trailing comma is trimmed, and the
        // send stops here.
        if (status == 5100)
        {
            var ids = JsonUtils.GetArray(data["result"], "error");
            string ErrIds = "";
            foreach (var tempID in ids)
            {
              ErrIds = ErrIds + PropertyUtils.PropertyName(JsonUtils.GetString(tempID, "id")) + "，"; 
            } 
               ErrIds = ErrIds.TrimEnd('，');
               string  message=  string.Format(Language.GetText("UI.Puzzle.SendFail"), ErrIds);
               TopTip.Show(message, 2.0f);
            yield break;
        }
        else if(status==5001)
        {
            string message = Language.GetText("UI.Puzzle.not.own");
            TopTip.Show(message, 2.0f);
        
        }
        else if(status==5002)
        {
            string message = Language.GetText("UI.Puzzle.not.max");
            TopTip.Show(message, 2.0f);       
        }
        

        // An invite_friend value of 1 sends a platform invite to this row's siteuid; the tencentid
        // value is passed on as it is.
        int fbInvite = int.Parse(data["result"]["invite_friend"].ToString());
        if (fbInvite == 1)
        {
            FriendsController.GetInstance().InviteFriend(null, new[] { siteuid });
        }
		
		
		int tencentInvite = int.Parse(data["result"]["tencentid"].ToString()); ;
		FriendsController.GetInstance().InvitePuzzleFriend(tencentInvite);
    }

    public void SetUnion(string family, int familyIcon)
    {
        // The guild shows only when it has a name and a positive icon id; its name is shortened
        // with a length of 5.
        bool showUnion = !string.IsNullOrEmpty(family) && familyIcon > 0;
        if (showUnion)
        {
            unionName.text = Utils.ShortenNick(family, 5);
            unionFlag.sprite = UnionManager.Instance.Utils.GetUnionFlage(familyIcon);
        }
        union.gameObject.SetActive(showUnion);
    }
}
