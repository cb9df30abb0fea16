/*
 * Plays one guide dialog step as a coroutine. It shows the container, sets localized text and runs
 * an entrance, which is either an animator trigger on the first guide display or a canvas-group
 * fade otherwise. It then starts the step's audio and waits in the mode the config item selects.
 * Hide deactivates every part and stops this component's coroutines, and Awake calls it so the
 * dialog starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class GuideDialogNew : MonoBehaviour {

	public GameObject Container;
	public GameObject Dialog;
    public GuideRole Role;
    private Animator DialogAnimator;
    public GameObject NextButton;
	public Text DialogText;

    private CanvasGroup canvasGroup;

    private void Awake()
    {
        DialogAnimator = Container.GetComponent<Animator>();
        canvasGroup = Container.GetComponent<CanvasGroup>();
        Hide();
    }

    public IEnumerator Show(DialogConfigItem item)
    {
        Container.SetActive(true);
        
        Role.Hide();
        Role.gameObject.SetActive(true);
        SetDialogText(item.Context);
        // The first display relies on the animator and waits 0.6s. Later displays start
        // transparent and fade in from 0.2s to 0.5s, but wait only 0.2s, so the audio starts as
        // the fade begins.
        if (GuideMgr.Instance.GetIsFirstShowGuide())
        {
            canvasGroup.alpha = 1;
            DialogAnimator.enabled = true;
            DialogAnimator.SetTrigger("chuxian");
            yield return new WaitForSeconds(0.6f);
        }
        else
        {
            canvasGroup.alpha = 0;
            DialogAnimator.enabled = false;
            canvasGroup.DOFade(1.0f, 0.3f).SetDelay(0.2f);
            yield return new WaitForSeconds(0.2f);
        }
        PlayAudio(item.AudioName);
        yield return WaitForFinish(item);

        // Only the first display marks itself finished and hides here. Later steps stay visible
        // after the wait.
        if (GuideMgr.Instance.GetIsFirstShowGuide())
        {
            GuideMgr.Instance.SetFnishFirstShow();
            Hide();
            yield break;
        }
    }

    IEnumerator WaitForFinish(DialogConfigItem item)
    {
        // Not IsNext with Dislay 3 waits 3s. IsNext waits for a click or a timeout. Not IsNext
        // with Dislay 0 or less waits for a click.
        if (!item.IsNext && item.Dislay > 0)
            yield return WaitFor(item.Dislay);
        else if (item.IsNext)
            yield return WaitForDialog(item.Dislay);
        else
            yield return WaitForClick();
    }

    public void Hide()
    {
        Role.Hide();
        Role.gameObject.SetActive(false);
        NextButton.SetActive(false);
        Container.SetActive(false);
        StopAllCoroutines();
    }

    IEnumerator WaitFor(float delay = 5.5f)
    {
        NextButton.gameObject.SetActive(false);
        yield return new WaitForSeconds(delay);
    }

    IEnumerator WaitForClick()
    {
        //点击的话就直接跳出下一步 不需要再取判断
        //还是触发机制不一样 有的情况下必须玩家自己点击 有的情况下过一些时间就会自动跳过
        NextButton.gameObject.SetActive(false);
        // Clicks in the first 3s are not seen, since the input check starts only after the button
        // appears. Any left mouse press ends the wait, not just one on the button.
        yield return new WaitForSeconds(3.0f);
        NextButton.gameObject.SetActive(true);
        while (true)
        {
            if (Input.GetMouseButtonDown(0))
                break;
            yield return null;
        }
        NextButton.gameObject.SetActive(false);
    }

    IEnumerator WaitForDialog(float delay = 5.5f)
    {
        float time = 0f;
        yield return new WaitForSeconds(1.5f);
        NextButton.SetActive(true);
        while (true)
        {
            time += Time.deltaTime;
            if (Input.GetMouseButtonDown(0))
                break;
            // With delay 5.5 the 1.5s pre-wait plus up to 4s here totals 5.5s. With delay 1.5 or
            // less, the loop exits on its first frame.
            if (time >= delay - 1.5f)//1.5f 的时间用来做出现特效 和下一句话和老头说话冲突
                break;
            yield return null;
        }
        NextButton.SetActive(false);
    }

    void SetDialogText(string text)
    {
        DialogText.text = Language.GetText(text);
    }

    void PlayAudio(string audioName)
    {
        GuideAudioPlayer.Instance.PlayAudio(audioName);
    }
}
