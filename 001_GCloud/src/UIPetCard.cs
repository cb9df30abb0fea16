/*
 * Draws one pet's card. A pet not owned shows a gray icon, question marks and an unlock button. An
 * owned pet shows a rendered image, short name, level, level-up arrows and an energy bar. Init
 * loads the data by id and redraws everything, and energy is redrawn every 10 seconds while the
 * pet is owned. A "new" tag shows while a player preference keyed by user id and pet id exists.
 * Clicks are passed to the UIPet1st given to Init.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIPetCard : MonoBehaviour
{
    [SerializeField]
    private RectTransform rawImg;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Sprite[] iconGray;
    [SerializeField]
    private GameObject status;
    [SerializeField]
    private GameObject spark;
    [SerializeField]
    private GameObject btnUnlock;
    [SerializeField]
    private Text nick;
    [SerializeField]
    private Text lv;
    [SerializeField]
    private GameObject upArrows;
    [SerializeField]
    private RectTransform energySocket;
    [SerializeField]
    private RectTransform energyBar;
    [SerializeField]
    private Text energyText;
    [SerializeField]
    private GameObject newTag;

    [SerializeField]
    private Sprite enerBarSprite;

    [SerializeField]
    private Sprite enerBarCanUseSprite;

    private float _time;

    public int id { get { return data.id; } }

    private PetData data;
    private UIPet1st _ui1st;

    public void Init(int id, UIPet1st ui1st = null)
    {
        // The size is set after the frame ends, so it reads the card's height after layout.
        CoroutineProxy.Start(ResetRawImgSize());
        data = Pet.GetData(id);
        _ui1st = ui1st;
        RefreshPanel();
    }

    IEnumerator ResetRawImgSize()
    {
        yield return new WaitForEndOfFrame();
        var s = (transform as RectTransform).rect.height;
        // A height of 200 gives (100 - 32) * 1.7 = 115.6 for each side of the square.
        s = (s / 2f - 32f) * 1.7f;
        rawImg.sizeDelta = new Vector2(s, s);
    }
    private void OnEnable()
    {
        _time = Time.time;
    }
    private void Update()
    {
        if (data == null) { return; }

        // Only owned pets refresh, and OnEnable restarts the 10-second count.
        if (data.status != PetStatus.notOwn && Time.time - _time > 10f)
        {
            _time = Time.time;
            RefreshEnergy();
        }
    }

    private void RefreshPanel()
    {
        // The image is returned to this card and reset before the status decides whether it shows.
        rawImg.SetParent(transform);
        rawImg.gameObject.SetActive(false);
        rawImg.localScale = Vector3.one;

        switch (data.status)
        {
            case PetStatus.notOwn:
                icon.gameObject.SetActive(true);
                rawImg.gameObject.SetActive(false);
                // iconGray is indexed by id - 1, so ids start at 1 and the array needs a sprite
                // for each id.
                icon.sprite = iconGray[id - 1];
                icon.SetNativeSize();
                break;
            default:
                icon.gameObject.SetActive(false);
                rawImg.gameObject.SetActive(true);
                rawImg.GetComponent<RawImage>().texture = PetCameraController.Instance.getPetShow(id, false);
                LightRawImg();
                break;
        }

        status.SetActive(data.status != PetStatus.notOwn);
        // The unlock button shows exactly when the status panel is hidden.
        btnUnlock.SetActive(!status.activeSelf);

        RefreshLv();
        RefreshEnergy();

        if (data.status == PetStatus.notOwn)
        {
            nick.text = "???";
        }
        else 
        {
            nick.text = data.shortName;
        }
        // The key joins uid and id with no separator.
        var tag_name = string.Format("PetNew{0}{1}", Global.userData.uid, id);
        if (PlayerPrefs.HasKey(tag_name))
        {
            newTag.SetActive(true);
        }
        else
        {
            newTag.SetActive(false);
        }
    }

    private void RefreshLv()
    {
        if (data.status == PetStatus.notOwn)
        {
            lv.text = "?";
        }
        else
        {
            lv.text = data.level.ToString();
        }

        upArrows.SetActive(data.canLevelUp);
    }

    public void RefreshEnergy()
    {
        var curQi = data.mp;
        var maxQi = data.mpMax;

        var width = 0f;
        energyText.text = string.Format("{0}/{1}", curQi, maxQi);
        // An mp of 0 or less leaves the width at 0. Otherwise the width runs from 17 to the socket
        // width minus 7; with a socket of 207, 30 of 60 gives 108.5.
        if (curQi > 0)
        {
            width = Mathf.Lerp(17, energySocket.sizeDelta.x - 7, (float)curQi / maxQi);
        }
        // The bar sprite shows whether the skill can be used.
        energyBar.GetComponent<Image>().sprite = data.canUseSkill ? enerBarCanUseSprite : enerBarSprite;
        energyBar.sizeDelta = new Vector2(width, 14);

        // The spark and its parent's mask are on together, only for a resting pet whose energy is
        // not full.
        spark.SetActive(data.status == PetStatus.rest && !data.isMpFull);
        spark.transform.parent.GetComponent<RectMask2D>().enabled = spark.activeSelf;
    }

    public void LightRawImg()
    {
        rawImg.GetComponent<RawImage>().color = Color.white;
    }

    public void JumpRawImg()
    {
        // A pet that is not resting is dimmed and does not bounce.
        if (data.status != PetStatus.rest)
        {
            rawImg.GetComponent<RawImage>().color = new Color(.2f, .2f, .2f);
            return;
        }

        // Earlier tweens on rawImg are killed first, so repeated calls do not stack.
        DOTween.Kill(rawImg);
        rawImg.DOScale(1.1f, 0.2f).OnComplete(() => rawImg.DOScale(1f, 0.2f));
    }

    public void OnPointerClick()
    {
        // This needs Init to have been given a non-null ui1st.
        _ui1st.OnCardClick(this);
    }
}
