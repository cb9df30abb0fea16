/*
 * Shows a skip-guide confirmation popup, loading its prefab asynchronously on first use and
 * reusing the single static instance after that. Confirming hides the popup while input is locked,
 * then asks the server to skip the guide; cancelling only hides the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class SkipConfirm : MonoBehaviour
{
    public Popup popup;

    private static SkipConfirm mInstance;
    private static GameAssetRequest request;

    private void OnDestroy()
    {
        // Releases the prefab load kept by Show.
        request.Unload();
    }

    public static IEnumerator Show()
    {
        if (mInstance == null)
        {
            request    = GameAssets.LoadAsync<GameObject>("Common/UI/SkipConfirm");

            yield return request;

            GameObject  inst    = GameObject.Instantiate(request.asset as GameObject);
            mInstance           = inst.GetComponent<SkipConfirm>();
        }

        mInstance.ShowInternal();
    }

    private void ShowInternal()
    {
        if (!popup.visible)
            CoroutineProxy.Start(popup.Show());
    }

    public void OnSkip()
    {
        CoroutineProxy.Start(Skip());
    }

    private IEnumerator Skip()
    {
        Global.locked   = true;

        yield return popup.Hide();
        Global.locked   = false;

        // Runs only after the popup has hidden and the lock is released.
        yield return GuideServerNew.SkipGuide();
    }

    public void OnCancel()
    {
        StartCoroutine(popup.Hide());
    }
}
