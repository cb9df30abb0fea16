/*
 * Shows a help task's rewards in a fixed row of icon and text slots: one slot per guaranteed
 * reward with a min~max range, an optional box slot, and the rest hidden. ShortenMoney turns
 * amounts into short strings, using 10000-based units from moneyUnitsChinese on the Tencent
 * platform and 1000-based K/M/B/T elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIUnionHelpReardItem : MonoBehaviour
{
    public Image[] rewardIcons;
    public Text[] rewardDescs;
    public GameObject[] rewardAdds;
    public Sprite boxSprite;
    private string[] moneyUnits = new string[] { "K", "M", "B", "T" };
    private string[] moneyUnitsChinese = new string[] { "万", "亿", "兆" };
    public void SetData(UnionTaskRewardData reward)
    {
        int index = 0;
        // Slot i shows mustRewards[i], so the slot arrays need room for every reward plus the box
        // slot.
        for (int i = 0; i < reward.mustRewards.Count; i++)
        {
            HelpRewardData data = reward.mustRewards[i];
            var property = Global.userData.GetUserPropertyData(data.rewardKey);
            rewardIcons[i].gameObject.SetActive(true);
            rewardDescs[i].gameObject.SetActive(true);
            rewardIcons[i].sprite = property.IconSprite;
            rewardDescs[i].text = string.Format("{0}~{1}", ShortenMoney(data.min, true), ShortenMoney(data.max, false));
            index++;
            // A separator is switched on only for middle rewards; with three rewards, only
            // rewardAdds[0] is enabled here.
            if (i > 0 && i != reward.mustRewards.Count - 1)
            {
                rewardAdds[i - 1].gameObject.SetActive(true);
            }
        }
        // The box slot follows the last guaranteed reward and is used only when reward.max is
        // non-zero and at least one guaranteed reward was shown.
        if (reward.max != 0 && index > 0)
        {
            rewardIcons[index].gameObject.SetActive(true);
            rewardDescs[index].gameObject.SetActive(true);
            rewardIcons[index].sprite = boxSprite;
            rewardDescs[index].text =string.Format(Language.GetText("union.uniontask.helpSelect"), ShortenMoney(reward.num, true), ShortenMoney(reward.max, false));
            rewardAdds[index - 1].gameObject.SetActive(true);
            index++;
        }

        for (int i = index; i < rewardIcons.Length; i++)
        {
            rewardIcons[i].gameObject.SetActive(false);
            rewardDescs[i].gameObject.SetActive(false);
        }
    }
    public string ShortenMoney(long num,bool isMin)
    {
        int index = -1;
        float val = (float)num;
        if (Global.platform == Platform.Tencent)
        {
            // Divides by 10000 while the value is above it, at most three times; 2500000 becomes
            // 250, shown with the first unit only when isMin is false.
            while (val > 10000 && index < moneyUnitsChinese.Length - 1)
            {
                index++;
                val /= 10000;
            }
            // Truncated to a whole number here, unlike the other branch.
            val = (int)val;
            if(isMin)
            {
                return val.ToString();
            }
            else
            {
                return val.ToString() + (index < 0 ? "" : moneyUnitsChinese[index]);
            }
        }
        else
        {
            // For example, 2500 gives 2.5, so min 2500 and max 3000 show as "2.5~3K", since the
            // unit is added only when isMin is false; exactly 1000 stays "1000" because the test
            // is strictly greater.
            while (val > 1000 && index < moneyUnits.Length - 1)
            {
                index++;
                val /= 1000;
            }
            if(isMin)
            {
                return val.ToString();
            }
            else
            {
                return val.ToString() + (index < 0 ? "" : moneyUnits[index]);
            }
            
        }
    }
}
