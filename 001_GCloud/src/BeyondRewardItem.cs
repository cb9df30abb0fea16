/*
 * Fills one reward slot: the pair's key picks the icon sprite and its value becomes an
 * "X"-prefixed, shortened count label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BeyondRewardItem : MonoBehaviour
{
    public Image RewardIcon;
    public Text RewardNumLabel;
    public void SetData(BeyondFriendReward reward, KeyValuePair<string, int> rewardKv)
    {
        this.RewardIcon.sprite = Global.userData.GetUserPropertyData(rewardKv.Key).IconSprite;
        // Resizes the image to the new sprite's own pixel size.
        this.RewardIcon.SetNativeSize();
        this.RewardNumLabel.gameObject.GetComponent<Text>().text = string.Format("X{0}", Utils.ShortenMoney(rewardKv.Value, false));
    }
}
