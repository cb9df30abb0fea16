using LitJson;

// Keeps the news parts that other replies carry; the friend list reply brings the arena news.
public class NewsMgr
{
    private static NewsMgr _instance;

    public static NewsMgr Instance
    {
        get
        {
            if (_instance == null)
                _instance = new NewsMgr();
            return _instance;
        }
    }

    public JsonData ArenaInfo { get; private set; }

    public void FormatArenaInfo(JsonData json)
    {
        ArenaInfo = json;
    }
}
