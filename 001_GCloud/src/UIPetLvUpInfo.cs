/*
 * Fills the pet level-up detail panel from a PetData. Unowned pets get the unlock layout, which
 * sizes the title and content columns to fit. Owned pets get three rows of current versus next
 * values; rows whose next value changed are tagged and moved up by Sort. PlayTextEffect then walks
 * the value texts and spawns a hit effect on each visible one before invoking a callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class UIPetLvUpInfo : MonoBehaviour
{
    [SerializeField]
    private Text describe;

    [SerializeField]
    private GameObject descCommon;

    [SerializeField]
    private GameObject descUnlock;

    [SerializeField]
    private Text[] line1;

    [SerializeField]
    private Text[] line2;

    [SerializeField]
    private Text[] line3;

    private Text[,] datas = new Text[3, 3];

    [SerializeField]
    private LayoutElement[] leTitle;

    [SerializeField]
    private LayoutElement[] leContent;
    

    private PetData _data;

    /// <summary>
    /// Pet id of the shown data, or 0 before Show has been called.
    /// </summary>
    private int id
    {
        get
        {
            return _data != null ? _data.id : 0; 
        }
    }
    
    public void Show(PetData data)
    {
        _data = data;
        if (data.status == PetStatus.notOwn)
        {
            SetDescUnlock();
        }
        else
        {
            InitDatas();
            SetDescCommon();
        }
    }

    private void InitDatas()
    { 
        
        // The grid of row texts is built only once; a filled first cell means it already exists.
        if (datas[0, 0] != null)
        {
            return;
        }
        SetLine2Datas(0, line1);
        SetLine2Datas(1, line2);
        SetLine2Datas(2, line3);
    }

    private void SetLine2Datas(int index, Text[] line)
    {
        for(int i= 0 ; i < 3 ; i++)
        {
            // The caller supplies the row index and i is the column, so datas[row, column] refers
            // to the same Text objects as the serialized line arrays.
            datas[index, i] = line[i];
        }
    }

    private void SetDescCommon()
    {
        (transform as RectTransform).offsetMax = new Vector2(236f, -34f);
        describe.text = _data.skill;

        descUnlock.SetActive(false);
        descCommon.SetActive(true);

        SetCommonTexts();
        Sort();
    }

    private void SetCommonTexts()
    {
        line1[0].text =Language.GetText("UI.Pet.Detail.Cost");
        line1[1].text =_data.mpConsume.ToString();
        line1[2].text =_data.nextMpConsume.ToString();
        // A next value that differs from the current one is wrapped in a color tag, which Sort
        // later detects.
        if (_data.mpConsume != _data.nextMpConsume)
        {
            line1[2].text = string.Format("<color=#55FF00>{0}</color>", line1[2].text);
        }

        line2[0].text =Language.GetText("UI.Pet.Detail.mpLimit");
        line2[1].text =_data.mpMax.ToString();
        line2[2].text =_data.mpNextMax.ToString();
        if (_data.mpMax != _data.mpNextMax)
        {
            line2[2].text = string.Format("<color=#55FF00>{0}</color>", line2[2].text);
        }
        // Only ids 1, 3, 5 and 6 show a third row. Id 1 prints its values with a plus sign and the
        // others without; any other id hides the row.
        switch (id)
        {
            case 1:
                line3[0].transform.parent.gameObject.SetActive(true) ;
                line3[0].text =Language.GetText("UI.Pet.Detail.AbilityGoldFish");
                break;
            case 3:
            case 5:
                line3[0].transform.parent.gameObject.SetActive(true) ;
                line3[0].text =Language.GetText("UI.Pet.Detail.Possibility");
                break;
            case 6:
                line3[0].transform.parent.gameObject.SetActive(true) ;
                line3[0].text =Language.GetText("UI.Pet.Detail.AbilityShark");
                break;
            default:
                line3[0].transform.parent.gameObject.SetActive(false) ;
                break;
        }
        switch (id)
        {
            case 1:
                line3[1].gameObject.SetActive(true) ;
                line3[1].text =string.Format("+{0}%",_data.rate);
                line3[2].gameObject.SetActive(true) ;
                line3[2].text =string.Format("+{0}%",_data.nextRate);
                if (_data.rate != _data.nextRate)
                {
                    line3[2].text = string.Format("<color=#55FF00>{0}</color>", line3[2].text);
                }
                break;
            case 3:
            case 5:
            case 6:
                line3[1].gameObject.SetActive(true) ;
                line3[1].text =string.Format("{0}%",_data.rate);
                line3[2].gameObject.SetActive(true) ;
                line3[2].text = string.Format("{0}%",_data.nextRate);
                if (_data.rate != _data.nextRate)
                {
                    line3[2].text = string.Format("<color=#55FF00>{0}</color>", line3[2].text);
                }
                break;
            default:
                line3[1].gameObject.SetActive(false) ;
                line3[2].gameObject.SetActive(false) ;
                line3[2].text = string.Empty;
                break;
        } 
    }
    /// <summary>
    /// Bubble-style passes swap a row upward whenever its next-value cell contains "color", so
    /// changed rows move above unchanged ones. Swaps exchange text only and don't check the upper
    /// row, so rows A (changed), B, C (changed) end as C, A, B.
    /// </summary>
    private void Sort()
    { 
        for (int j = 0; j < 2; ++j)
        {
            for (int k = 2; k > j; --k)
            {
                if (!datas[k, 2].text.Contains("color"))
                {
                    continue;
                }
                for (int i = 0; i < 3; ++i)
                {
                    Exchange(datas[k, i], datas[k - 1, i]);
                }
            }
        }
    }

    private void Exchange(Text txt0, Text txt1)
    {
        string temp = txt0.text;
        txt0.text = txt1.text;
        txt1.text = temp;
    }

    private void SetDescUnlock()
    {
        (transform as RectTransform).offsetMax = new Vector2(236f, 34f);

        describe.text = string.Format("{0}\n\n{1}",  _data.skill, Language.GetText(string.Format("Pet.Unlock{0}", id)));

        descUnlock.SetActive(true);
        descCommon.SetActive(false);

        // Every title column takes the preferred width of the widest title, and each content
        // column gets the rest of 422; a widest title of 100 leaves 322.
        float maxWidth = 0;
        foreach(LayoutElement el in leTitle)
        {
            Text txt = el.GetComponent<Text>();
            if(txt.preferredWidth > maxWidth)
            {
                maxWidth = txt.preferredWidth;
            }
        }
        foreach (LayoutElement el in leTitle)
        {
            el.preferredWidth = maxWidth;
        }

        leContent[0].preferredWidth = 422 - maxWidth;
        leContent[0].GetComponent<Text>().text = Language.GetText(string.Format("Pet.skill{0}", id));

        leContent[1].preferredWidth = 422 - maxWidth;
        leContent[1].GetComponent<Text>().text = Language.GetText(string.Format("Pet.Unlock{0}", id));
    }

    /// <summary>
    /// After a 1.3 second wait, hits play one by one, 0.3 seconds apart, over the current and next
    /// values of the three rows.
    /// </summary>
    public IEnumerator PlayTextEffect(Action callBack)
    {
        Text[] texts = new Text[6] { line1[1], line1[2], line2[1], line2[2], line3[1], line3[2] };
        yield return new WaitForSeconds(1.3f);
        for (int i = 0; i < texts.Length; i++)
        {
            if (!texts[i].gameObject.activeSelf)
            {
                continue;
            }
            // Visible height adds the anchored y offsets from the text up to the first RectMask2D,
            // then adds that mask's height. A negative total means the text sits below the masked
            // area, so it is skipped. A RectMask2D must exist on the text or on one of its
            // ancestors.
            float visiableH = 0;
            RectTransform tempTrans = texts[i].transform as RectTransform;
            while (tempTrans.GetComponent<RectMask2D>() == null)
            {
                visiableH += tempTrans.anchoredPosition.y;
                tempTrans = tempTrans.parent as RectTransform;
            }
            visiableH += tempTrans.rect.height;
            if(visiableH < 0)
            {
                continue;
            }
            StartCoroutine(PetLvUpEffect.ShowHit(texts[i].transform.position));
            yield return new WaitForSeconds(0.3f);
        }
        // callBack runs once, after the last hit has been started.
        callBack();
    }
}
