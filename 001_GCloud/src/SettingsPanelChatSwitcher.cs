/*
 * Animates an on/off switch for chat tips using a single normalized value from 0 to 1. That value
 * drives the handle position, the width of the "on" fill and which label is shown. Awake records
 * the open layout from the scene and derives the closed one from it; OnEnable snaps to the current
 * MyChatMgr flag, and a click flips the flag and tweens toward the new end over 0.2 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class SettingsPanelChatSwitcher : MonoBehaviour 
{
    [SerializeField]
    private RectTransform handle;
    [SerializeField]
    private RectTransform rectOn;
    [SerializeField]
    private GameObject onText;
    [SerializeField]
    private GameObject offText;

    private Vector2 handleOpenPoint;
    private Vector2 handleColsePoint;
    private Vector2 rectOnOpenSize;
    private Vector2 rectOnCloseSize;

    private Tween tween;

    float normalizedPosition;

    private void Awake()
    {
        handleOpenPoint = handle.anchoredPosition;
        // The closed point mirrors the open x around zero, for example (40, 10) becomes (-40, 10);
        // the closed fill width is fixed at 55.
        handleColsePoint = new Vector2(-handleOpenPoint.x, handleOpenPoint.y);
        rectOnOpenSize = rectOn.sizeDelta;
        rectOnCloseSize = new Vector2(55,rectOnOpenSize.y);
    }

    void OnEnable()
    {
        SetNormalizedPosition(MyChatMgr.instance.canShowChatTip ? 1 : 0);
    }

    public void OnBtnClick()
    {
        MyChatMgr.instance.canShowChatTip = !MyChatMgr.instance.canShowChatTip;
        // Killing the running tween lets a quick second click start from the current mid-way
        // value, since normalizedPosition always holds the last applied value.
        if(tween != null)DG.Tweening.TweenExtensions.Kill( tween ,false);
        float target = MyChatMgr.instance.canShowChatTip ? 1 : 0;
        tween = DOTween.To(SetNormalizedPosition, normalizedPosition, target, 0.2f);
    }

    private void SetNormalizedPosition(float value)
    {
        // Labels flip only when the value crosses 0.5, so during a tween the text switches halfway
        // through.
        bool show = value > 0.5f;
        if (show != onText.gameObject.activeSelf)
        {
            onText.gameObject.SetActive(show);
        }

        if (show == offText.gameObject.activeSelf)
        {
            offText.gameObject.SetActive(!show);
        }

        this.normalizedPosition = value;
        handle.anchoredPosition = Vector2.Lerp(handleColsePoint, handleOpenPoint, value);

        rectOn.sizeDelta = Vector2.Lerp(rectOnCloseSize, rectOnOpenSize, value);
    }

}
