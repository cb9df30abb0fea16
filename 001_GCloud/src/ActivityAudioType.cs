/*
 * Holds ten public static string fields; they are not constants, so any code can reassign them at
 * runtime and every reader then sees the new value.
 */
using UnityEngine;
using XLua;


public class ActivityAudioType 
{

	public static string BeyondFriend = "Beyondfriend";

	public static string CumuReward = "CumuReward";

	public static string DailyTask = "dailyTask";

	public static string Invite = "Invite";

	public static string OlTime = "olTime";

	public static string Pic = "pic"; 

	public static string StarUp = "StarUp";

	public static string ActController = "ActContorller";

	public static string SendTili = "SendTili";

	public static string MapGold = "MapGold";
}
