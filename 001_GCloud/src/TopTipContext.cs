using System.Collections.Generic;
using LitJson;

/// <summary>
/// Holds friend-request pushes and shows them one tip at a time, each once the game is not busy
/// and the previous tip has had its two seconds.
/// </summary>
public class TopTipContext : CSharpSingleton<TopTipContext>
{
    private Queue<string> _newFriendNicks = new Queue<string>();
    private float _nextTipTime;

    /// <summary>
    /// json is the "add" push of a friend request.
    /// </summary>
    public void NewFriendToptip(JsonData json)
    {
        _newFriendNicks.Enqueue(JsonUtils.GetString(json, "nick", string.Empty));
    }

    /// <summary>
    /// Called every frame.
    /// </summary>
    public void WaitNewFriendToptip()
    {
        if (_newFriendNicks.Count == 0 || Global.busy || UnityEngine.Time.time < _nextTipTime)
        {
            return;
        }
        _nextTipTime = UnityEngine.Time.time + 2f;
        string nick = Utils.ShortenNick(_newFriendNicks.Dequeue(), 8);
        TopTip.Show(string.Format("{0} {1}", nick, Language.GetText("UI.MyFriends.addRequest")), 2f);
    }
}
