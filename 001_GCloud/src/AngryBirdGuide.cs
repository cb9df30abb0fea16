/*
 * Loads a guide prefab once and then walks the player through two forced taps: opening the
 * activity list and then pressing its "slingshot" button. The static guide instance is shared, so
 * StartGuide first waits for Initialize and only then runs the entrance steps on that instance.
 * During loading and the guided steps, input is blocked by two means together: the island, wheel
 * and menu lock flags, and Global.locked, which is held only briefly around each transition.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AngryBirdGuide : MonoBehaviour
{
    /// <summary>
    /// Kept so that OnDestroy can unload the loaded asset.
    /// </summary>
    private static GameAssetRequest request;
    public static AngryBirdGuide guide;

    public GuideClick click;
    public GuideMask mask;
    public Transform maskFull;

    /// <summary>
    /// True only between paired ToggleHandOperationLockState calls; other code can read it, but
    /// only this class can set it.
    /// </summary>
    private static bool _isForceGuiding = false;
    public static bool IsForceGuiding
    {
        get { return _isForceGuiding; }
        private set { _isForceGuiding = value; }
    }

    /// <summary>
    /// Loads and instantiates the prefab only if no guide exists yet, so calling it again is a
    /// no-op. All locks stay on until the asset has arrived.
    /// </summary>
    public static IEnumerator Initialize()
    {
        if (guide == null)
        {
            Global.locked = true;
            ToggleHandOperationLockState(true);
            request = GameAssets.LoadAsync<GameObject>("Guide/AngryBridGuide");
            yield return request;
            guide = Instantiate<GameObject>(request.asset as GameObject).GetComponent<AngryBirdGuide>();
            Global.locked = false;
            ToggleHandOperationLockState(false);
        }
    }

    public static IEnumerator StartGuide()
    {
        yield return Initialize();
        if (guide != null)
        {
            guide.StartCoroutine(guide.ShowEntranceGuideInCoroutine());
        }
    }

    private void Awake()
    {
        // The mask stays hidden until the entrance guide turns it on.
        mask.sliced = false;
        mask.gameObject.SetActive(false);
        click.gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        request.Unload();
    }

    /// <summary>
    /// Sets the three input locks and the force-guiding flag together, so they always match.
    /// </summary>
    private static void ToggleHandOperationLockState(bool enable)
    {
        ViewToIsland.Locked = enable;
        WheelButton.Locked = enable;
        UIMenu.Locked = enable;
        IsForceGuiding = enable;
    }

    public IEnumerator ShowEntranceGuideInCoroutine()
    {
        ToggleHandOperationLockState(true);

        mask.gameObject.SetActive(true);
        click.gameObject.SetActive(true);
        maskFull.gameObject.SetActive(false);
        // The first step runs only when the activity list is hidden; otherwise the guide goes
        // straight to the button step.
        if (!ActivityCenter.mInstance.VisibleOfActList)
        {
            Global.locked = true;
            bool finished = false;
            ActiveSpread toggler = ActivityCenter.mInstance.GetActivityTogglerScript();
            // Replaces any earlier callback. The step ends as soon as the toggler starts changing
            // state, whatever the destination state.
            toggler.OnStartChangeStateCallback = (destState) =>
            {
                finished = true;
            };
            Transform target = toggler.transform;
            click.Show(new GuideClickTarget(target), 0);
            mask.target = new GuideMaskTarget(target as RectTransform);
            mask.Show();
            Global.locked = false;
            while (!finished) yield return null;
            Global.locked = true;
            // Covers the screen while the list opens, so nothing else can be tapped.
            maskFull.gameObject.SetActive(true);
            click.Hide();
            Global.locked = false;
        }

        while (!ActivityCenter.mInstance.VisibleOfActList) yield return null;

        Global.locked = true;
        click.Hide();
        // Holds Global.locked for 0.1 s so the opened list can settle before the next target is
        // looked up.
        yield return KeepLock(0.1f);

        Global.locked = false;

        Transform target2 = ActivityCenter.mInstance.GetActButton("slingshot");

        // If no slingshot button is found, the second step is skipped and the locks are released
        // at once.
        if (target2 != null)
        {
            bool finished2 = false;
            Action onStepClickCallback = () =>
            {
                finished2 = true;
            };
            ActButton actButton = target2.GetComponent<ActButton>();
            // Overwrites the button's click callback; it is cleared again once the tap arrives.
            actButton.OnButtonClickCallback = onStepClickCallback;
            GuideClickTarget clickTarget = new GuideClickTarget(target2);
            click.Show(clickTarget, 0);
            mask.target = new GuideMaskTarget(target2 as RectTransform);
            maskFull.gameObject.SetActive(false);
            while (!finished2) yield return null;
            actButton.OnButtonClickCallback = null;
        }

        // The hand locks are released first, but Global.locked stays on for another 0.3 s before
        // the overlays are hidden.
        ToggleHandOperationLockState(false);

        yield return KeepLock(0.3f);

        maskFull.gameObject.SetActive(false);
        click.Hide();
        mask.Hide();
    }


    private void PlayAudio(string audioName)
    {
        GuideAudioPlayer.Instance.PlayAudio(audioName, 0);
    }

    private void StopAudio()
    {
        GuideAudioPlayer.Instance.StopAudio();
    }

    /// <summary>
    /// Always sets Global.locked back to false at the end, even if something else had locked it
    /// before.
    /// </summary>
    IEnumerator KeepLock(float time)
    {
        Global.locked = true;
        yield return new WaitForSeconds(time);
        Global.locked = false;
    }
}
