using LitJson;

// The news parts that other replies carry; the friend list reply brings the arena news, which
// nothing in this version shows.
public class NewsMgr : CSharpSingleton<NewsMgr>
{
    public void FormatArenaInfo(JsonData json)
    {
    }
}
