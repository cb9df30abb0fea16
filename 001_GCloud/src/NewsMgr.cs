using LitJson;

// Keeps the news parts that other replies carry; the friend list reply brings the arena news.
public class NewsMgr : CSharpSingleton<NewsMgr>
{
    public JsonData ArenaInfo { get; private set; }

    public void FormatArenaInfo(JsonData json)
    {
        ArenaInfo = json;
    }
}
