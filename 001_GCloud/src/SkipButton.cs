/*
 * Slides a skip button in from the screen edge during the guide and back out again, based on the
 * guide step and game state checked each frame. It removes itself once skipping no longer applies.
 * Start parks the button off-screen, Update tweens it between the two positions, and pressing it
 * opens the skip confirmation.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SkipButton : MonoBehaviour
{
    public RectTransform button;
    private bool          visible;
    private Vector2       showPositon;
    private Vector2       hidePosition;
    private int[]        forbiddenSteps = { 10, 13, 18 };

    private void Start()
    {
        button.gameObject.SetActive(false);
        showPositon         = button.anchoredPosition;
        // Offset by the button's own width: shown at x -50 with width 200 gives a hidden x of 150.
        hidePosition        = new Vector2(showPositon.x + button.sizeDelta.x, showPositon.y);
        button.anchoredPosition = hidePosition;
    }

    private void Update()
    {
        if (Global.gameStatus == GameStatus.Playing)
        {
            // When skipping is disabled, or the guide value is 0 and the button is inactive, the
            // component is removed for good.
            if (!GuideMgr.Instance.SkipGuideEnabled || (Global.userData.guide == 0 && !button.gameObject.activeSelf))
            {
                Destroy(gameObject);
            }
            else
            {
                if (Global.camera.status == CameraStatus.Play && Global.userData.guide > 1 && Global.userData.guide < 19 && !Global.isPopup)
                {
                    // On the listed steps the button appears only while the wheel is not playing.
                    if (Array.IndexOf(forbiddenSteps, Global.userData.guide) < 0 || !Wheel.playing)
                    {
                        if (!visible)
                        {
                            visible = true;
                            button.gameObject.SetActive(true);
                            // Stops any running slide so the show and hide tweens never run
                            // against each other.
                            button.DOKill();
                            button.DOAnchorPos(showPositon, Config.MainUITweenDuration);
                        }
                        return;
                    }
                }

                if (visible)
                {
                    visible     = false;
                    // Kept active so the hide slide stays visible; OnHideComplete deactivates the
                    // button afterwards.
                    button.gameObject.SetActive(true);
                    button.DOKill();
                    button.DOAnchorPos(hidePosition, Config.MainUITweenDuration).OnComplete(OnHideComplete);
                }
            }
        }
    }

    private void OnHideComplete()
    {
        button.gameObject.SetActive(false);
    }

    public void OnSkip()
    {
        if (visible)
            StartCoroutine(SkipConfirm.Show());
    }
}
