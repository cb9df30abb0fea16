/*
 * Runs a cloud overlay that the Show coroutine brings up and Hide takes down. The first Show loads
 * and instantiates the Cloud prefab asynchronously, caches its Animator, progress Text and
 * LoadingRoot, and keeps the asset request so OnDestroy can unload it. Show fires the Close
 * trigger and keeps isPlayOpenAni true until that animation's length has passed. Hide fires Open
 * and deactivates the cloud a second later unless Show has made it visible again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class CloudManage : MonoBehaviour
{
    Animator animator;
    GameAssetRequest request;
    GameObject cloud;
    Text progressText;
    bool mVisible;
    GameObject loading;
    bool playingOpenAni;
    public bool isPlayOpenAni
    {
        private set
        {
            playingOpenAni = value;
        }
        get
        {
            return playingOpenAni;
        }
    }

    void OnDestroy()
    {
        if (this.request != null)
        {
            this.request.Unload();
        }
    }

    public float progress
    {
        set
        {
            if (this.progressText != null)
            {
                if (!this.progressText.gameObject.activeSelf)
                {
                    this.progressText.gameObject.SetActive(true);
                }
                
                value = Mathf.Clamp01(value);
                // The value is clamped and truncated to a whole percent: 0.456 becomes "45%", and
                // 1.3 becomes "100%".
                this.progressText.text = string.Format("{0}%", (int)(value * 100));
            }
        }
    }

	public IEnumerator Show()
	{
        isPlayOpenAni = true;
        this.mVisible = true;
        if (this.cloud == null)
        {
            // Global.locked is held only during the first asynchronous load and released once the
            // cloud's parts are cached.
            Global.locked = true;

            this.request = GameAssets.LoadAsync<GameObject>("Common/Cloud/Cloud");
            yield return this.request;

            this.cloud = Object.Instantiate(this.request.asset as GameObject);
            this.cloud.name = "Cloud";
            this.animator = this.cloud.GetComponent<Animator>();
            this.progressText = cloud.transform.FindChild("progress").GetComponent<Text>();
            this.progressText.text = string.Empty;
            this.progressText.gameObject.SetActive(true);
            this.loading = this.cloud.transform.FindChild("LoadingRoot").gameObject;
            this.loading.SetActive(false);
            Global.locked = false;
        }

        // Cancels a Deactive still pending from an earlier Hide so it cannot switch off the cloud
        // just shown.
        this.StopAllCoroutines();
        this.cloud.SetActive(true);
        this.animator.SetTrigger("Close");
        // Waiting one frame lets the Animator enter the state set by the Close trigger before its
        // length is read.
        yield return 0;
        var t = this.animator.GetCurrentAnimatorStateInfo(0).length;
        yield return new WaitForSeconds(t + 0.2f);
        isPlayOpenAni = false;
        if (Debug.enabled)
        {
            Debug.LogFormat("Cloud is Show");
        }
    }

    public void Hide()
    {
        mVisible = false;
        if (this.animator != null)
        {
            this.animator.SetTrigger("Open");
            this.ProgressHide();
        }
        StartCoroutine(this.Deactive());
        if (Debug.enabled)
        {
            Debug.LogFormat("Cloud is Hide");
        }
    }

    IEnumerator Deactive()
    {
        //根据动画时间隐藏
        yield return new WaitForSeconds(1.0f);

        if (this.animator != null && !mVisible)
        {
            this.animator.gameObject.SetActive(false);
        }
    }

    public bool visible
    {
        get { return this.mVisible; }
    }

    public void ProgressHide()
    {
        if (this.progressText != null)
        {
            this.progressText.text = string.Empty;
            this.progressText.gameObject.SetActive(false);
        }
    }

    public void ShowLoading(bool show)
    {
        if (this.loading != null)
        {
            this.loading.SetActive(show);
        }
    }
}
