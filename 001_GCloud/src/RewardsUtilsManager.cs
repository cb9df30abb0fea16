/*
 * Shows a top tip with the localized get-reward text.
 */
using UnityEngine;

public class RewardsUtilsManager : MonoBehaviour
{
	public static void ShowTopTip4GetReward()
	{
		TopTip.Show(Language.GetText("RewardsBox.Toptip4GetReward"));
	}
}
