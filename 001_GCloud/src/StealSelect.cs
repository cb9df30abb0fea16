/*
 * Lazily loads and instantiates one shared three-island selection screen, then animates its
 * buttons in and out through coroutines. The static Show, Hide, ShakeBtn and Destroy calls forward
 * to that single instance. mVisible makes repeated Show or Hide calls do nothing. The field
 * coroutine holds the running show or hide sequence, so starting one stops the other.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class StealSelect : MonoBehaviour
{
    private static StealSelect mInstance;
    /// <summary>
    /// Kept static so OnDestroy can unload the asset that Show loaded.
    /// </summary>
    private static GameAssetRequest request;

    [SerializeField]
    private RectTransform shakeLight;
    public IslandButton[] buttons = new IslandButton[3];
    private Coroutine coroutine;
    private bool mVisible;

    private void Awake()
    {
        // Gives each button its array position; buttons needs three non-null entries.
        for (int i = 0; i < 3; i++)
        {
            IslandButton island = buttons[i];
            island.index = i;
        }
    }

    private void OnDestroy()
    {
        request.Unload();
    }

    /// <summary>
    /// Must be run as a coroutine, because the first call waits for the asset load before the
    /// instance exists.
    /// </summary>
    public static IEnumerator Show()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("IslandButton/StealSelect");
            yield return request;
            GameObject obj = GameObject.Instantiate(request.asset as GameObject);
            obj.name = "StealSelect";
            mInstance = obj.GetComponent<StealSelect>();
        }
        mInstance.ShowInternal();
    }

    private void ShowInternal()
    {
        if (mVisible) return;
        mVisible = true;
        shakeLight.gameObject.SetActive(false);
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        coroutine = StartCoroutine(ShowCoroutine());
    }

    private IEnumerator ShowCoroutine()
    {
        // All three buttons are reset hidden first, so they can be shown again in a staggered
        // order.
        for (int i = 0; i < 3; i++)
        {
            buttons[i].Hide(false);
        }
        for (int i = 0; i < 3; i++)
        {
            buttons[i].Show();
            // Staggers the starts: with a showDuration of 0.4, the buttons begin at 0, 0.2 and 0.4
            // seconds.
            yield return new WaitForSeconds(IslandButton.showDuration * 0.5f);
        }
        coroutine = null;
    }

    public static void ShakeBtn(int index)
    {
        if (mInstance == null || !mInstance.mVisible) return;
        // This loop is not stored in coroutine, so it ends only through StopAllCoroutines in
        // HideCoroutine or when the object is destroyed.
        mInstance.StartCoroutine(mInstance.ShakeBtnAndEffect(index));
    }

    private IEnumerator ShakeBtnAndEffect(int index)
    {
        if (mVisible && index >= 0 && index < buttons.Length)
        {
            shakeLight.gameObject.SetActive(false);
            shakeLight.position = buttons[index].transform.position;
            // Waits one frame after moving the light before its first flash.
            yield return null;
            // Repeats about every 4.77 seconds: the light and shake run for 1.2667 seconds, then
            // there is a 3.5 second pause.
            while (true)
            {
                shakeLight.gameObject.SetActive(true);
                buttons[index].GetComponent<Animator>().SetTrigger("shake");
                yield return new WaitForSeconds(1.2667f);
                shakeLight.gameObject.SetActive(false);
                yield return new WaitForSeconds(3.5f);
            }
        }
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.HideInternal();
        }
    }

    private void HideInternal()
    {
        if (!mVisible) return;
        mVisible = false;
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        coroutine = StartCoroutine(HideCoroutine());
    }

    private IEnumerator HideCoroutine()
    {
        for (int i = 0; i < 3; i++)
        {
            // Only visible buttons are hidden, and the delay applies only after a hidden one.
            if (buttons[i].visible)
            {
                buttons[i].Hide(true);
                yield return new WaitForSeconds(IslandButton.hideDuration * 0.5f);
            }
        }
        coroutine = null;
        shakeLight.gameObject.SetActive(false);
        // Also ends any running shake loops once the hide sequence is done.
        StopAllCoroutines();
    }

    public static void Destroy()
    {
        if (mInstance != null)
        {
            // mInstance compares equal to null after destruction, so the next Show loads the asset
            // again.
            Destroy(mInstance.gameObject);
        }
    }
}
