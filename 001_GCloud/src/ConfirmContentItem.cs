/// <summary>
/// Stores a string and a custom-font flag, then hands the new instance and both arguments to an
/// optional static delegate.
/// </summary>
public class ConfirmContentItem
{
    public string str;
    public bool isCustomFont;
    private static XLua.__Gen_Hotfix_Delegate132 _c__Hitfix0_ctor;

    public ConfirmContentItem(string str, bool isCustomFont)
    {
        this.str = str;
        this.isCustomFont = isCustomFont;
        // The delegate runs only when assigned, and only after both fields are set, so it sees the
        // stored values.
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this, str, isCustomFont);
        }
    }
}
