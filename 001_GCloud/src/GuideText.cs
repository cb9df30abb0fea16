/*
 * Shows one tutorial panel at a time under a shared canvas group and hides it again. ShowTemp
 * parents a dialog to the panel, waits for the dialog's own Show coroutine, then removes the panel
 * at once. Show plays audio, makes the group visible (faded in or instantly), waits a set time,
 * then fades the group out. Each path begins by stopping running fades and hiding every child.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GuideText : MonoBehaviour
{
    public GameObject welcome;

    public GameObject introduce;
    public GameObject buyBuilding;
    public GameObject toPlay;

    public GameObject attack1;
    public GameObject shield;
    public GameObject steal;

    public GameObject moneyEnough;

    public CanvasGroup canvasGroup;

    /// <summary>
    /// Static, so one fade length applies to every instance.
    /// </summary>
    public static float duration = 0.5f;

    public GameObject DiaObj;
    /// <summary>
    /// Shown by NewbieGuide while a dialog waits for a click.
    /// </summary>
    public GameObject nextButton;

    private GuideDialog Dialog;
    /// <summary>
    /// Set only by ShowTemp; while non-null, Hide deactivates just this object and leaves the
    /// group's alpha unchanged.
    /// </summary>
    private GameObject currentObj;

    void Awake()
    {
        canvasGroup.alpha = 0.0f;
        HideAll();

        // The dialog is created once and reparented under whichever panel ShowTemp displays.
        Dialog = Instantiate(DiaObj).GetComponent<GuideDialog>();
    }

    public IEnumerator ShowTemp(GameObject go, bool animation, float delay = 0.0f, string audioName = "", float audioDelay = 0.0f, bool isNext = false, string dialogText = "")
    {
        // Stops a pending fade where it is without finishing it, so the alpha set below is not
        // overwritten.
        DOTween.Kill(canvasGroup, false);
        HideAll();

        // Must follow HideAll, which resets currentObj to null.
        currentObj = go;

        canvasGroup.alpha = 1.0f;

        go.SetActive(true);

        Dialog.SetParent(go.transform);
        Dialog.SetDialogText(dialogText);

        yield return Dialog.Show(audioName, isNext, delay, audioDelay);

        canvasGroup.alpha = 1.0f;

        // Because currentObj is set, this only deactivates go, with no fade.
        Hide(animation);
    }

    public IEnumerator Show(GameObject go, bool animation, float delay = 0.0f, string audioName = "", float audioDelay = 0.0f)
    {
        DOTween.Kill(canvasGroup, false);
        HideAll();
        go.SetActive(true);

        PlayAudio(audioName);

        if (animation)
        {
            canvasGroup.alpha = 0.0f;
            canvasGroup.DOFade(1.0f, duration).SetDelay(delay);
        }
        else
        {
            canvasGroup.alpha = 1.0f;
        }

        // Show never sets currentObj, so this Hide fades the whole group out and then hides all
        // children.
        yield return new WaitForSeconds(audioDelay);

        Hide(animation);
    }

    private void PlayAudio(string name)
    {
        GuideAudioPlayer.Instance.PlayAudio(name);
    }

    public void Hide(bool animation = true, float delay = 0.0f)
    {
        DOTween.Kill(canvasGroup, false);

        if (currentObj != null)
        {
            currentObj.gameObject.SetActive(false);
            currentObj = null;
        }
        else
        {
            if (animation)
        	{
        	    // Children are deactivated only after the fade ends, so the panel stays visible
        	    // while it fades.
        	    canvasGroup.DOFade(0.0f, duration).SetDelay(delay).OnComplete(HideAll);
        	}
        	else
        	{
        	    canvasGroup.alpha = 0.0f;
        	    HideAll();
        	}
        }
    }

    void HideAll()
    {
        // Only direct children are deactivated; deeper objects keep their own active flag.
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            child.gameObject.SetActive(false);
        }

        currentObj = null;
    }
}
