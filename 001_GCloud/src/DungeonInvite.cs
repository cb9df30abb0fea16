/*
 * Shows a dungeon invite popup next to the activity center's dungeon button, once for each queued
 * head picture. Show first loads and instantiates the prefab asynchronously; after that it reuses
 * the live instance. A flag lets only one display coroutine run at a time. For each picture, the
 * coroutine waits for the head image callback and for the button to be visible, then plays the
 * animator to its end. Once the queue is empty the object destroys itself, and OnDestroy unloads
 * the loaded asset.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class DungeonInvite : MonoBehaviour {

	[SerializeField]
	private HeadImage head;

	[SerializeField]
	private GameObject container;

	private Animator animator;

	private static DungeonInvite mInstance;

	private static GameAssetRequest request;

	private bool isInCoroutine = false;

	private bool noCallback = true;

	public static void Show(DungeonInviteData data) {
		if(mInstance == null) {
			CoroutineProxy.Start(Init(data));
		} else {
			mInstance._Show(data);
		}
	}

	private static IEnumerator Init(DungeonInviteData data) {
		if(mInstance == null) {
			request = GameAssets.LoadAsync<GameObject>("Dungeon/DungeonInvite");
			yield return request;
			GameObject go = GameObject.Instantiate(request.asset as GameObject) as GameObject;
			mInstance = go.GetComponent<DungeonInvite>();
		}
		yield return mInstance.Coroutine_show(data);
	}
	
	private void Awake () {
		container.SetActive(false);
		this.animator = container.GetComponent<Animator>();
	}

	private void _Show(DungeonInviteData data) {
		CoroutineProxy.Start(Coroutine_show(data));
	}

	private IEnumerator Coroutine_show(DungeonInviteData data) {
		// A second call while one is already running returns at once, so its data is never shown.
		if(isInCoroutine == false) {
			isInCoroutine = true;
		} else {
			yield break;
		}



		while(data.fbPic.Count > 0) {
			noCallback = true;
			this.head.SetHead(data.curPic[0], data.fbPic[0], ShowCallBack);
			data.curPic.RemoveAt(0);
			data.fbPic.RemoveAt(0);
			while(ActivityCenter.mInstance.btnDungeonVisible == false || noCallback) {
				yield return null;
			}
			
			this.animator.enabled = true;
			container.transform.position = ActivityCenter.mInstance.GetActButton("dungeon").transform.position + new UnityEngine.Vector3(-0.3f, 0.25f, 0);
			// Turning the container off and back on restarts the animation from its first state.
			container.SetActive(false);
			container.SetActive(true);
			
			// A normalizedTime below 1 means the animation has not finished yet.
			while(this.animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1 || container.activeSelf == false) {
				if(DungeonSceneManager.mInstance != null) {
					// Entering the dungeon scene empties the queue, so the outer loop ends after
					// the current picture.
					data.fbPic.Clear();
					break;
				}
				yield return null;
			}
		
			this.animator.enabled = false;
		}

		isInCoroutine = false;
		Destroy(this.gameObject);
	}

	private void ShowCallBack() {
		noCallback = false;
	}

	void OnDestroy() {
		request.Unload();
	}

}
