/*
 * Bubble-style reward item. On top of the base lookups it finds a selection overlay and a Spine
 * background under Root, hides the overlay, and sends clicks from the button under Root to the
 * handler passed to InitItem. OnAppear plays the reward sound, runs Spine animation "1" once and
 * then loops "2". Selecting or unselecting scales and tints the background and icon over 0.2
 * seconds.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class RewardItem_Bubble : RewardItem
{
    private GameObject _selectGO;
    private SkeletonGraphic _spine;

    protected override void InitUI()
    {
        base.InitUI();
        _selectGO = imageRootTrans.Find("SelectedImage").gameObject;
        _spine = imageRootTrans.Find("BackgroundSpine").GetComponent<SkeletonGraphic>();

        _selectGO.SetActive(false);
        imageRootTrans.GetComponentInChildren<Button>().onClick.AddListener(OnClickItem);

    }

    private void OnClickItem()
    {
        // Before InitItem the handler is null, so clicks are ignored.
        if (_onClickHandler != null) _onClickHandler(this);
    }

    protected override void InitConfig()
    {
        _audioName = "RewardsBox_ShowReward.mp3";
    }

    protected override void SetupScale(string propertyKey)
    {
        base.SetupScale(propertyKey);

        if (propertyKey.Equals("piece"))
        {
            // The icon scales to 0.65 for "piece" and 0.7 for anything else. Selection enlarges it
            // by 1.1, for example 0.7 becomes 0.77.
            ImageScale = 0.65f;
        }
        else
        {
            ImageScale = 0.7f;
        }
    }

    public override void OnAppear()
    {
        base.OnAppear();

        PlayAuto();

        _spine.Initialize(true);
        _spine.ChangeAnimation("1", false, 1.0f);
        // The handler removes itself on the first completion, so the looping "2" animation's later
        // completions do not call it again.
        _spine.AnimationState.Complete += OnAppearSpineComplete;
    }

    private void OnAppearSpineComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        _spine.AnimationState.Complete -= OnAppearSpineComplete;
        _spine.ChangeAnimation("2", true, 1.0f);
    }

    public override void SetOnSelected()
    {
        base.SetOnSelected();

        IsSelected = true;
        _spine.transform.DOScale(Vector3.one * 1.2f, 0.2f);
        iconImage.transform.DOScale(ImageScale * 1.1f, 0.2f);
        _spine.color = Color.yellow;
        _selectGO.SetActive(true);
    }

    public override void SetUnSelected()
    {
        base.SetUnSelected();

        IsSelected = false;
        _spine.transform.DOScale(Vector3.one, 0.2f);
        iconImage.transform.DOScale(ImageScale, 0.2f);
        _spine.color = Color.white;
        _selectGO.SetActive(false);
    }
}
