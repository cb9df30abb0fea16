/*
 * Builds an activity entry from JSON on top of the base fields; an entry with id olTime also
 * starts the OnlineData coroutine with that JSON.
 */
using LitJson;
public class ActData : ActivityCenterDataBase
{
    public string name;
    public string action;
    public bool permanent;
    public bool isDone;
    public bool isShow;

    public ActData(JsonData json) : base(json)
    {
        isShow = true;//默认都显示
        name = JsonUtils.GetString(json, "name");
        action = JsonUtils.GetString(json, "go");
        permanent = JsonUtils.GetInt(json, "stay") == 1;
        // Any nonzero done value counts as done, while stay must be exactly 1.
        isDone = JsonUtils.GetInt(json, "done") != 0;
        if(id.Equals("olTime"))
        {
            CoroutineProxy.Start(OnlineData.SetContent(json));
        }
    }

}
