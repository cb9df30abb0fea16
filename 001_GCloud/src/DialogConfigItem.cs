/*
 * Holds one dialog entry's plain public fields, with no behavior.
 */
using XLua;

public class DialogConfigItem
{
    public int Id;
    public float Pos;
    public bool IsNext;
    public float Dislay;
    public string Context;
    public string AudioName;
    public bool IsMask;
}
