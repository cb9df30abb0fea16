/*
 * Shows the avatar and shortened nick of the player being attacked, after zero, one or two
 * shield-break effects. Show loads and instantiates the prefab only when no live instance exists,
 * then assigns the data, which turns the container on, and runs the pop-in. Hide shrinks the panel
 * and destroys it when the tween ends, so Unity then reports mInstance as null and the next Show
 * loads a fresh copy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class AttackTargetUser : MonoBehaviour
{
	public static AttackTargetUser mInstance;
	static GameAssetRequest request;
	
	public Transform container;
	public Transform shield1;
	public Transform shield2;
	public Text nick;
	public HeadImage headImage;

	[SerializeField] RectTransform headContainer;
	[SerializeField] RectTransform nickBG;

	private IslandData mData;

	void Awake ()
	{
		container.gameObject.SetActive(false);
		shield1.gameObject.SetActive(false);
		shield2.gameObject.SetActive(false);
	}

	void OnDestroy ()
	{
		request.Unload();
	}

	public IslandData data
	{
		set
		{
			mData = value;

			if (mData != null)
			{
				container.gameObject.SetActive(true);
				nick.text = Utils.ShortenNick(mData.nick, 4);
				headImage.SetHead(mData.head, mData.headUrl, null);
			}
		}
		get
		{
			return mData;
		}
	}

	public static IEnumerator Show(IslandData data, int shieldNum)
	{
	    if (AttackTargetUser.mInstance == null)
	    {
	        // The static coroutine only waits for the load; the animation runs as a coroutine on
	        // the instance.
	        request = GameAssets.LoadAsync<GameObject>("Common/AttackUI/AttackTargetUser");
	        yield return request;
	        
	        GameObject go = (GameObject)GameObject.Instantiate(request.asset as GameObject);
	        go.name = "AttackTargetUser";
	        mInstance = go.GetComponent<AttackTargetUser>();
	    }

	    mInstance.data = data;
	    mInstance.StartCoroutine(mInstance.ShowInternal(shieldNum));
	    yield break;
	}

	IEnumerator ShowInternal(int shieldNum)
	{
		headContainer.localScale = Vector3.zero;
		nickBG.localScale = Vector3.zero;

		if (shieldNum > 0)
		{
		    shield1.gameObject.SetActive(true);
		    // A single shield sits centred at x 0; with two, the first moves to x -128 and the
		    // second appears 0.2 s later.
		    shield1.localPosition = new Vector3(shieldNum == 1 ? 0 : -128, 283.7f, -11.37384f);
		    AudioPlayer.Play("ShieldBreakWhenAttackOthers.mp3");

		    if (shieldNum == 2)
		    {
		        yield return new WaitForSeconds(0.2f);
		        shield2.gameObject.SetActive(true);
		        AudioPlayer.Play("ShieldBreakWhenAttackOthers.mp3");
		    }
		}

		float delay;
		switch (shieldNum)
		{
			case 1:
				delay = 0.8f;
				break;

			// With two shields, the head waits 0.2 s plus 1 s, so 1.2 s in all.
			case 2:
				delay = 1;
				break;

			default:
				delay = 0;
				break;
		}
		
		// Stops running tweens without completing them, so an earlier show or hide tween cannot
		// fight the new pop-in.
		DOTween.Kill(headContainer, false);
		DOTween.Kill(nickBG, false);
		
		yield return new WaitForSeconds(delay);

		headContainer.localScale = new Vector3(0.5f, 0.8f, 1);
		headContainer.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);

		nickBG.localScale = new Vector3(0, 1, 1);
		nickBG.DOScaleX(1, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
	}

	public static void Hide()
	{
		if (mInstance != null)
		{
			mInstance.HideInternal();
		}
	}

	public void HideInternal()
	{
		// The container is only active once non-null data was set, so there is nothing to hide
		// otherwise.
		if (!container.gameObject.activeSelf)
			return;
		
		nickBG.DOScaleX(0, 0.2f);
		// The nick bar shrinks first; the head starts 0.1 s later, and its completion destroys the
		// object.
		headContainer.DOScale(0, 0.2f).SetDelay(0.1f).OnComplete(OnHideComplete);
	}

	void OnHideComplete()
	{
		container.gameObject.SetActive(false);
		shield1.gameObject.SetActive(false);
		shield2.gameObject.SetActive(false);
		Destroy(gameObject);
	}
}
