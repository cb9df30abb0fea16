/*
 * Fills one row of a union leaderboard. SetData stores the union and shows its rank, shortened
 * name and either its star total or its contribution with the matching icon, shrinking the font as
 * the number gets longer. Ranks 1 to 3 show a sprite in place of rank text. A click hands the
 * stored data to the union info panel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LeaderboardUnionItem : MonoBehaviour
{
    public Sprite[] rankSprites;
    public Sprite starSprite;
    public Sprite contriSprite;
    public Text rank;
    public Text valueText;
    public Text unionName;
    public Image flag;
    public Image icon;
    public Image top3;
    public Button unionInfoBtn;
    private UnionInfoData _data;

    private void Awake()
    {
        // The handler reads _data when clicked, so it uses whatever the last SetData stored, or
        // null before the first call.
        this.unionInfoBtn.onClick.AddListener(new UnityAction(this.OnViewUnionInfo));
    }

    private void OnViewUnionInfo()
    {
        // The same data object is set as the look-island data and passed as the panel's argument.
        UnionManager.Instance.LookIsland.RankLookIslandData = this._data;
        UnionUIManager.GetInstance().Load(UnionUIName.UnionInfoPanel, new object[] { this._data });
    }

    public void SetData(UnionInfoData data, bool isStar, int rankValue)
    {
        this._data = data;
        this.SetRank(rankValue);
        this.unionName.text = Utils.ShortenNick(data.Name,6);
        // isStar picks both icon and value: true shows TotalStars with starSprite, false shows
        // Contribution with contriSprite.
        this.icon.sprite = !isStar ? this.contriSprite : this.starSprite;
        // Resizes the icon to the chosen sprite's own size.
        this.icon.SetNativeSize();
        this.valueText.text = !isStar ? data.Contribution.ToString() : data.TotalStars.ToString();
        // Font size by digit count, e.g. "1234" gets 32, "12345" gets 29, "123456" gets 25,
        // "1234567" gets 22; the four branches cover every length.
        int length = this.valueText.text.Length;
        if (length < 5)
        {
            this.valueText.fontSize = 0x20;
        }
        else if (length == 5)
        {
            this.valueText.fontSize = 0x1d;
        }
        else if (length == 6)
        {
            this.valueText.fontSize = 0x19;
        }
        else if (length > 6)
        {
            this.valueText.fontSize = 0x16;
        }
        // For the player's own union the flag comes from GetMyUnionData rather than from the row's
        // data.
        this.flag.sprite = UnionManager.Instance.Utils.GetUnionFlage((data.UnionId != UnionManager.Instance.UnionId) ? data.Flag : UnionManager.Instance.UnionData.GetMyUnionData().Flag);
    }

    private void SetRank(int rankValue)
    {
        // Ranks 1 to 3 index rankSprites[0..2], so the array needs at least three sprites; zero or
        // negative ranks take the text branch.
        if ((rankValue <= 3) && (rankValue >= 1))
        {
            this.top3.gameObject.SetActive(true);
            this.top3.sprite = this.rankSprites[rankValue - 1];
            this.top3.SetNativeSize();
            this.rank.gameObject.SetActive(false);
        }
        else
        {
            this.top3.gameObject.SetActive(false);
            this.rank.gameObject.SetActive(true);
            this.rank.text = rankValue.ToString();
            // E.g. rank 7 gets size 45, 42 gets 40, 150 gets 32.
            if (rankValue < 10)
            {
                this.rank.fontSize = 0x2d;
            }
            else if (rankValue < 100)
            {
                this.rank.fontSize = 40;
            }
            else
            {
                this.rank.fontSize = 0x20;
            }
        }
    }
}
