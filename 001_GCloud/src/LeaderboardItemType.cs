/*
 * Integer codes for leaderboard item kinds: LEVEL is 0 and GLOD is 1.
 */
using LitJson;

using DataRow = LitJson.JsonData;


public class LeaderboardItemType
{
    public const int LEVEL = 0;
    public const int GLOD = 1;
}
