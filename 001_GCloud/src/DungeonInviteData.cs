/*
 * Holds a refresh flag and two lists, which the constructor starts empty rather than null.
 */
using System.Collections.Generic;

public class DungeonInviteData
{
    public bool needRefresh;
    public List<int> curPic;
    public List<string> fbPic;
    public DungeonInviteData(){
        curPic = new List<int>();
        fbPic = new List<string>();
    }
}
