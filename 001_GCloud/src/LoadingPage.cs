/*
 * Coroutines that show and hide a loading overlay, instantiating its prefab on the first Show and
 * reusing it after that. Both wait until the overlay's intro animation stops playing, and the
 * progress text is cleared on each show and hide.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadingPage : MonoBehaviour
{
	private GameObject loading;
	private GameAssetRequest request;
	private LoadingAnimation animation;
	private Text txtProgress;

	bool mVisible = false;
	public IEnumerator Show()
	{
		mVisible = true;

		if (loading == null)
		{
			Global.locked = true;
			request = GameAssets.LoadAsync<GameObject>("Common/LoadingPage");

			yield return request;

			var loadingPrefab = request.asset as GameObject;
			loading = Instantiate(loadingPrefab);
			animation = loading.GetComponentInChildren<LoadingAnimation>();
			txtProgress = loading.transform.FindChild("progress").GetComponent<Text>();

			Global.locked = false;
		}

		ProgressHide();

		loading.SetActive(true);
		// Enabling the overlay starts the LoadingAnimation coroutine, which raises playing at
		// once, so this loop waits for the whole intro.
		while (animation.playing)
			yield return 0;
	}

	public IEnumerator Hide()
	{
		mVisible = false;

		if (loading != null)
		{
			///关闭时必须播完动画
			while (animation.playing)
				yield return 0;
			loading.SetActive(false);
		}

		ProgressHide();
	}

	public bool visible
	{
		get
		{
			return mVisible;
		}
	}

	public void ProgressHide()
	{
		if (txtProgress != null)
		{
			txtProgress.text = string.Empty;
			txtProgress.gameObject.SetActive(false);
		}
	}

	public float progress
	{
		set
		{
			if (txtProgress != null)
			{
				if (!txtProgress.gameObject.activeSelf)
				{
					txtProgress.gameObject.SetActive(true);
				}

				// Example: 0.456 shows as 45% because the cast truncates, and values outside 0..1
				// show as 0% or 100%.
				value = Mathf.Clamp01(value);
				txtProgress.text = string.Format("{0}%", (int)(value * 100));
			}
		}
	}

	private void OnDestroy()
	{
		loading = null;
		if (request != null)
		{
			request.Unload();
		}
	}
}
