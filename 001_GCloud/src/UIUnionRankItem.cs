/*
 * One row of a union ranking list. It shows the place, name, stars or contribution, and flag, and
 * a tap can open that union's info panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUnionRankItem : MonoBehaviour
{
   
    public Button SelfBtn;

    public Sprite[] rankSprites;
    public Sprite starSprite, contriSprite;
    public Text RankLabel;
    public Image top3;
    public Image FlagImage;
    public Text NameLabel;
    public Text NumLabel;
    public Image StarImage;

    public UIUnionRankPanel MParent;

    /// <summary>
    /// Union shown by this row, kept for the click handler.
    /// </summary>
    UnionInfoData _data;

    void Awake()
    {
        SelfBtn.onClick.AddListener(OnSelfClick);
    }

    void OnSelfClick()
    {
        // Rows set up with a parent rank panel ignore clicks. Only parentless rows record the
        // union for island viewing and open the info panel.
        if (MParent != null)
        {
            return;
        }
        UnionManager.Instance.LookIsland.RankLookIslandData = _data;
        UnionUIManager.GetInstance().Load(UnionUIName.UnionInfoPanel, _data);
    }

    public void SetData(UnionInfoData data, bool isPower = true, int index = 1, UIUnionRankPanel rankpanel = null, bool isMine=false)
    {
        MParent = rankpanel;
        _data = data;
        // Places 1 to 3 show a medal sprite instead of the number; for example, place 2 uses
        // rankSprites[1]. A negative place reads "10000+".
        if (index <= 3 && index >= 1)
        {
            top3.gameObject.SetActive(true);
            top3.sprite = rankSprites[index - 1];
            top3.SetNativeSize();
            RankLabel.gameObject.SetActive(false);
        }
        else
        {
            top3.gameObject.SetActive(false);
            RankLabel.gameObject.SetActive(true);
        }
        if (index < 0)
        {
            RankLabel.text = "10000+";
        }
        else
        {
            RankLabel.text = (index).ToString();
        }
        NameLabel.text =  Utils.ShortenNick(data.Name, 6);
        NumLabel.text = isPower ? data.TotalStars.ToString() : data.Contribution.ToString();
        // When a parent panel is given, the icon sprites come from it rather than from the row.
        if (MParent != null)
        {
            StarImage.sprite = isPower ? MParent.starSprite : MParent.contriSprite;
        }
        else
        {
            StarImage.sprite = isPower ? starSprite : contriSprite;
        }
        // For the player's own union, the flag comes from the current union data instead of the
        // row's data.
        FlagImage.sprite = UnionManager.Instance.Utils.GetUnionFlage(data.UnionId == UnionManager.Instance.UnionId ? 
            UnionManager.Instance.UnionData.GetMyUnionData().Flag : data.Flag);
    }
}
