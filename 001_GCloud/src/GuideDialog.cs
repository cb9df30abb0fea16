using System.Collections;
using UnityEngine;

/// <summary>
/// The guide dialog of the older guides (AngryBird, pet and text guides): GuideDialogNew's box
/// and old man, moved under the panel that shows it and run from an audio name and a delay.
/// </summary>
public class GuideDialog : GuideDialogNew
{
    public void SetParent(Transform parent, bool worldPositionStays = true)
    {
        transform.SetParent(parent, worldPositionStays);
    }

    public void SetDialogText(string key)
    {
        DialogText.text = Language.GetText(key);
    }

    /// <summary>
    /// Shows the dialog until it is done (see ShowNoHide), then hides it.
    /// </summary>
    public IEnumerator Show(string audioName, bool isNext, float delay, float audioDelay = 0f)
    {
        yield return ShowNoHide(audioName, isNext, delay, audioDelay);
        Hide();
    }

    /// <summary>
    /// Plays audioName after audioDelay and waits delay seconds; with isNext a tap on the next
    /// button's screen ends it sooner.
    /// </summary>
    public IEnumerator ShowNoHide(string audioName, bool isNext, float delay, float audioDelay = 0f)
    {
        Container.SetActive(true);
        Role.Hide();
        Role.gameObject.SetActive(true);
        if (!string.IsNullOrEmpty(audioName))
            GuideAudioPlayer.Instance.PlayAudio(audioName, audioDelay);

        NextButton.SetActive(isNext);
        float time = 0f;
        while (time < delay && !(isNext && Input.GetMouseButtonDown(0)))
        {
            time += Time.deltaTime;
            yield return null;
        }
        NextButton.SetActive(false);
    }
}
