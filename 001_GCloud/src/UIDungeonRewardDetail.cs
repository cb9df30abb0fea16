/*
 * Fills one row of the dungeon reward list with a rank, coin and spin amounts, a random-resource
 * marker and an optional note, or shows a title row with everything else hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDungeonRewardDetail : MonoBehaviour
{
    public Text rankText, coinNum, spinAdd, spinNum, randomRsc, descText, titleText;
    public GameObject coinImg, spinImg, randomRscImg;
    public Image bg;

    public void SetData(string title)
    {
        if (!string.IsNullOrEmpty(title))
        {
            titleText.gameObject.SetActive(true);
            titleText.text = title;
            bg.enabled = false;

            // Rank -1 and empty amounts hide every other element of the row.
            SetData(-1, string.Empty, string.Empty, false);
        }
    }

    /// <summary>
    /// Empty coin or spin strings only hide those parts and never reactivate them. Rank -1 or 0
    /// hides the rank text, and ranks from 6 upward read "6+"; e.g. rank 7 shows 6+.
    /// </summary>
    public void SetData(int rank , string coin , string spin , bool showRsc)
    {
        if (coin == string.Empty)
        {
            coinNum.gameObject.SetActive(false);
            coinImg.SetActive(false);
        }
        if (spin == string.Empty)
        {
            spinNum.gameObject.SetActive(false);
            spinImg.SetActive(false);
            spinAdd.enabled = false;
        }
            
        randomRsc.gameObject.SetActive(showRsc);
        randomRscImg.SetActive(showRsc);

        rankText.gameObject.SetActive(rank != -1 && rank != 0);
        descText.gameObject.SetActive(false);

        string num = rank < 6 ? rank.ToString() : "6+";
        rankText.text = string.Format(Language.GetText("UI.Dungeon.Rules.RewardItemRank"), num);
        coinNum.text = coin.ToString();
        spinNum.text = spin.ToString();
    }

    /// <summary>
    /// A tier row with a note under it, such as the damage the tier needs.
    /// </summary>
    public void SetData(int rank, string coin, string spin, string desc, bool showRsc)
    {
        // The base overload hides the note, so it is shown again here only when desc is non-empty.
        SetData(rank, coin, spin, showRsc);
        descText.gameObject.SetActive(!string.IsNullOrEmpty(desc));
        descText.text = desc;
    }
}
