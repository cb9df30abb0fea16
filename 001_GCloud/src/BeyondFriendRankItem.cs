/*
 * Drives one row of a friend ranking list. SetData fills in the head, name, rank and star count,
 * and picks row and star backgrounds from the panel passed in. It also picks colours and outline
 * effects, one set for the player's own row and another for everyone else. IsUp, ShowUp and
 * DoScale then animate rank changes, and ChangeRank swaps in the new rank. Resetdata hides both
 * arrows and drops the stored data, so ChangeRank needs another SetData first.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BeyondFriendRankItem : MonoBehaviour
{
    public HeadImage myHead;
    public Text nameText;
    public Text rankText;
    public Text starText;
    public Image upImage;
    public Image downImage;
    public GameObject itemBg;
    public Image StarBg;


    BeyondFriendPanel Parent;

    BeyondFriendRankData data;
    public void SetData(BeyondFriendRankData _data, int _rank = int.MaxValue, BeyondFriendPanel panel = null)
    {
        if (_data == null)
        {
            Debug.LogError("BeyondFriendRankItem Data is null");
            return;
        }

        data = _data;
        Parent = panel;
        myHead.SetHead(0, _data.headUrl);
        nameText.text = Utils.ShortenNick(_data.nick, 6);
        // int.MaxValue means no rank was passed, so the stored oldRank is shown. For example,
        // SetData(d) shows d.oldRank, while SetData(d, 3) shows "3".
        rankText.text = _rank == int.MaxValue ? _data.oldRank.ToString() : _rank.ToString();
        starText.text = _data.starlevel.ToString();
        itemBg.gameObject.GetComponent<Image>().sprite = _data.isSelf ? Parent.bgR : Parent.bgy;
        StarBg.sprite = _data.isSelf? Parent.starBgy :Parent.starBgb;

        nameText.color = _data.isSelf? new Color32(197, 136, 8, 255):new Color32(59, 99, 160, 255);
        rankText.gameObject.GetComponent<Language>().SetEffectType(_data.isSelf?Language.TextEffectType.OutlineBrown:Language.TextEffectType.OutlineBlue);
        starText.gameObject.GetComponent<Language>().SetEffectType(_data.isSelf?Language.TextEffectType.OutlineBrown: Language.TextEffectType.OutlineBlue);
    }

    public void IsUp(bool isUp)
    {
        upImage.gameObject.SetActive(isUp);
        downImage.gameObject.SetActive(!isUp);
    }

    /// <summary>
    /// Unlike IsUp, this never hides the opposite arrow, so a previously shown arrow stays visible.
    /// </summary>
    public void ShowUp(bool isUp)
    {
        if (isUp)
        {
            upImage.gameObject.SetActive(true);
            // The arrow starts at scale zero and grows to full size over 0.4 seconds, giving a
            // pop-in.
            upImage.transform.localScale = Vector3.zero;
            upImage.transform.DOScale(1, 0.4f);
        }
        else
        {
            downImage.gameObject.SetActive(true);
            downImage.transform.localScale = Vector3.zero;
            downImage.transform.DOScale(1, 0.4f);
        }
    }

    public void DoScale()
    {
        Vector3 curPos = transform.localPosition;
        // This moves the row rather than scaling it. x tweens to 0 over 0.4 seconds with an
        // OutBack overshoot, and y and z stay unchanged.
        transform.DOLocalMove(new Vector3(0, curPos.y, curPos.z), 0.4f, false).SetEase(Ease.OutBack);
    }

    public void Resetdata()
    {
        upImage.transform.localScale = Vector3.zero;
        upImage.gameObject.SetActive(false);

        downImage.transform.localScale = Vector3.zero;
        downImage.gameObject.SetActive(false);
        data = null;
    }

    public void ChangeRank()
    {
        // Shows data.rank, whereas SetData showed oldRank or an explicit rank.
        rankText.text = data.rank.ToString();
    }
}
