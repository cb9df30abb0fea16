/*
 * Shows a small popup listing up to two reward icons with their counts for one recall stage,
 * placed under a transform the caller supplies. Show is a coroutine. On first use it loads the
 * prefab asynchronously, instantiates it and keeps its component in the static Instance, so later
 * calls reuse that object and only refill and reposition it. Hide only deactivates the contain
 * object, while Destroy removes the whole GameObject.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RecallActivityReward : MonoBehaviour
{
	private static RecallActivityReward Instance;
	[SerializeField]private Image[] icons;
	[SerializeField]private Text[] texts;
	/// <summary>
	/// Kept static so OnDestroy can unload the same request that produced the prefab.
	/// </summary>
	private static GameAssetRequest request;
	[SerializeField]private GameObject contain;
	
	void OnDestroy ()
	{
		request.Unload ();
	}
	/// <summary>
	/// Must be run as a coroutine because the first call waits on the asset load. Init runs before
	/// reparenting, and the popup then sits at local position (50, 50) with scale 1.3.
	/// </summary>
	public static IEnumerator Show(Transform target, RecallStageReward data)
	{
        if (Instance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("TaskCenter/RecallActivityReward");
            yield return request;
            var go = Instantiate(request.asset as GameObject);
            Instance = go.transform.GetComponent<RecallActivityReward>();
        }
        Instance.Init(data);
        Instance.transform.SetParent(target);
        Instance.transform.localPosition = new Vector3(50f, 50f, 0);
        Instance.transform.localEulerAngles = Vector3.zero;
        Instance.transform.localScale = Vector3.one * 1.3f;
		Instance.contain.SetActive(true);
    }
	
	private void Init(RecallStageReward data)
	{
		// An empty list returns early; otherwise up to two slots are filled from the list.
		if(data.objects.Count <= 0)return;
		
		for(var i = 0; i< 2 && i < data.objects.Count;i++)
		{
			// Each list element is cast to RecallRewardItem, and its type string selects the
			// property whose icon is shown.
			icons[i].sprite = Global.userData.GetUserPropertyData(((RecallRewardItem)data.objects[i]).type).IconSprite;
			SetImageSize(icons[i]);
			texts[i].text = ((RecallRewardItem)data.objects[i]).number.ToString();
		}
	}
	
    /// <summary>
    /// Fixes the height at 30 and keeps the native aspect ratio: a 60x40 sprite gives ratio 0.75,
    /// so the width becomes 45.
    /// </summary>
    private void SetImageSize(Image image)
    {
        image.SetNativeSize();
        var defaultHeight = 30;
        var ratio = defaultHeight / image.rectTransform.rect.height;
        var width = image.rectTransform.rect.width * ratio;
        image.rectTransform.sizeDelta = new Vector2(width, defaultHeight);
    }
	
	public static void Hide()
	{
		if(Instance != null)
			Instance._hide ();
	}
	
	private void _hide()
	{
		contain.SetActive(false);
	}
	
	private void Show()
	{
		
	}
	
	/// <summary>
	/// Destroy(Instance.gameObject) resolves to Unity's Object.Destroy. Once destroyed, Unity's
	/// overloaded null check makes Instance compare equal to null, so the next Show loads the
	/// prefab again.
	/// </summary>
	public static void Destroy()
	{
		if(Instance != null && Instance.gameObject != null)
		Destroy(Instance.gameObject);
	}
}
