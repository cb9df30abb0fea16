/*
 * Fills one row of the dungeon reward table. SetTitle turns the row into a category header by
 * hiding the rank and reward parts. SetData shows rank, coin, spin and resource values, hiding
 * each part whose text is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRuleRewardDetail : MonoBehaviour
{
    public GameObject rankBg;					// 奖励排名
    public Text rankNum;			// 奖励排名对应数字
    public Text innerText;			// 奖励描述
    public Text coinNum;			// 金币个数
    public Text spinNum;			// 转盘个数
    public Text descText;
    public Image coinImg;			// 金币图标
    public GameObject coinAdd;			
    public Image spinImg;			// 转盘图标
    public GameObject spinAdd;
    public Image randomRscImg;		// 随机资源图标

    public GameObject rewardLayout;//优比福星等奖励
    public Text titleText;			// 奖励类目名称

    /// <summary>
    /// An empty or null title leaves the row unchanged.
    /// </summary>
    public void SetTitle(string title)
    {
        if (!string.IsNullOrEmpty(title))
        {
            titleText.text = title;
            rankBg.gameObject.SetActive(false);
            rewardLayout.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rank -1 hides the rank badge but its text is still set. Nothing here reactivates hidden
    /// parts except randomRscImg and spinAdd, which follow showRsc.
    /// </summary>
    public void SetData(int rank, string inner, string coin, string spin, bool showRsc, string rscText = "")
    {
        if (rank == -1)
        {
            rankBg.SetActive(false);
        }

        rankNum.text = rank.ToString();
        if (inner == string.Empty)
        {
            innerText.gameObject.SetActive(false);
        }
        innerText.text = inner;

        randomRscImg.gameObject.SetActive(showRsc);

        spinAdd.gameObject.SetActive(showRsc);
        // An empty spin string hides the spin parts and coinAdd, overriding showRsc for spinAdd.
        if (spin == string.Empty)
        {
            coinAdd.gameObject.SetActive(false);
            spinAdd.gameObject.SetActive(false);
            spinImg.gameObject.SetActive(false);
            spinNum.gameObject.SetActive(false);

        }

        spinNum.text = spin;
        if (coin == string.Empty)
        {
            coinAdd.gameObject.SetActive(false);
            coinImg.gameObject.SetActive(false);
            coinNum.gameObject.SetActive(false);
        }

        coinNum.text = coin;

        // The description line shows only when rscText is given; the default "" hides it.
        if (rscText == string.Empty)
        {
            descText.gameObject.SetActive(false);
        }

        descText.text = rscText;

    }

}
