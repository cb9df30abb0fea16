/*
 * Base component for one displayed reward. Awake finds the child objects "Root", "Root/Image" and
 * "Num", then runs InitConfig. InitItem parents the item and records where it starts, and SetItem
 * sets the scale, loads the icon and writes the count text. Subclasses fill in the empty hooks for
 * appearing, selection and hiding.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RewardItem : MonoBehaviour
{
    protected Transform _transform;

    [HideInInspector] public Image iconImage;
    [HideInInspector] public Transform imageRootTrans;
    [HideInInspector] public Text numText;

    public int Index { get; private set; }
    public string PropertyKey { get; private set; }
    public bool IsHideComplete { get; private set; }
    public bool IsSelected { get; protected set; }
    public float ImageScale { get; protected set; }
    public float TextSacle { get; protected set; }
    public Vector3 BornPosition { get; protected set; }

    protected string _audioName;
    protected Action<RewardItem> _onClickHandler;

    private void Awake()
    {
        // _transform is assigned inside InitUI, so InitItem and SetItem only work after Awake has
        // run.
        InitUI();
        InitConfig();
    }

    protected virtual void InitUI()
    {
        _transform = transform;
        // Root must exist and have an Image child. Otherwise Find returns null and the lookup on
        // the next line throws.
        imageRootTrans = _transform.Find("Root");
        iconImage = imageRootTrans.Find("Image").GetComponent<Image>();
        numText = _transform.Find("Num").GetComponent<Text>();
    }

    protected virtual void InitConfig()
    {

    }

    protected virtual void SetupScale(string propertyKey)
    {
        // Both scales go back to 1 on every SetItem, so an override that calls the base first
        // starts from these values.
        ImageScale = 1;
        TextSacle = 1;
    }

    public virtual void OnAppear()
    {

    }

    public virtual void OnAppearActionDone()
    {

    }

    public virtual IEnumerator BeforeHide()
    {
        yield return null;
    }

    public virtual void SetOnSelected()
    {

    }

    public virtual void SetUnSelected()
    {

    }

    public void InitItem(int index, Transform parent, Action<RewardItem> onClickHandler)
    {
        Index = index;
        // The item keeps its world position when it is reparented. BornPosition is then read
        // relative to the new parent.
        _transform.SetParent(parent, true);
        BornPosition = GetComponent<RectTransform>().anchoredPosition3D;
        IsSelected = false;
        _onClickHandler = onClickHandler;
    }

    public void SetItem(string propertyKey, long num, int subItemKey = 0)
    {
        IsHideComplete = false;
        PropertyKey = propertyKey;
        SetupScale(propertyKey);
        // The icon loads as a coroutine on this component, so the item must be active. The text
        // below is written at once, before the icon has finished loading.
        StartCoroutine(PropertyUtils.SetPropertyIcon(iconImage, propertyKey, subItemKey));
        SetText(propertyKey, num);
    }

    public void SetHideComplete()
    {
        IsHideComplete = true;
    }

    private void SetText(string propertyKey, long num)
    {
        // A null propertyKey throws here. For "vip" the localized format string receives num as
        // argument {0}.
        if (propertyKey.Equals("money"))
        {
            numText.text = Utils.ShortenMoney(num, true);
        }
        else if (propertyKey.Equals("vip"))
        {
            numText.text = string.Format(Language.GetText("RewardsBox.GetVip"), num);
        }
        else
        {
            numText.text = Utils.FormatNum(num);
        }
    }

    protected void PlayAuto()
    {
        // _audioName holds only what InitConfig assigned, and the base InitConfig assigns nothing.
        AudioPlayer.Play(_audioName);
    }
}
