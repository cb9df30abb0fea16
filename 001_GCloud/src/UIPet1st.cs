/*
 * Loads the first pet panel prefab once, keeps the single instance in static fields, and fades it
 * in or out over 0.4 seconds. Show must run as a coroutine because it waits for the asset load
 * before wiring the instance to the given UIPet background, showing the carried pets and filling
 * the card pages. A card click either opens the second view or, while the background is masking,
 * swaps a resting pet into the slot stored by SetReplaceCache and animates an effect from the card
 * to that slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIPet1st : MonoBehaviour
{
	/// <summary>
	/// Background set by Show; card and socket clicks send masking and second-view requests through
	/// it.
	/// </summary>
	private UIPet _uiBG;
	/// <summary>
	/// Initialize fills these only when no instance exists, so later Show calls reuse the same
	/// object.
	/// </summary>
	private static UIPet1st _1st;
	private static GameAssetRequest _request;

	[SerializeField]
	private UIPetCarryArea carryArea;
	[SerializeField]
	private GameObject carryTip;
	[SerializeField]
	private GameObject[] effects;
	[SerializeField]
	private UIPetAssistant petAssistant;
	[SerializeField]
	private UIPet1stPages pages;

	/// <summary>
	/// Only a cached slot lets ReplaceCarry animate, and it is cleared once the swap finishes.
	/// </summary>
	private UIPetCarry replaceCache;


	private CanvasGroup canvasGroup;


	public bool active
	{
		get
		{
			return this.gameObject.activeInHierarchy;
		}
	}

	public bool tipActive
	{
		get
		{
			return this.carryTip.activeSelf;
		}
		set
		{
			this.carryTip.SetActive(value);
		}
	}

	/// <summary>
	/// Starts hidden and fully transparent so the first Show fades in from alpha 0.
	/// </summary>
	private void Awake()
	{
		this.gameObject.SetActive(false);
		this.canvasGroup = this.GetComponent<CanvasGroup>();
		this.canvasGroup.alpha = 0f;
	}

	private void Start()
	{
		this.pages.InitSize();
	}

	private void OnDestroy()
	{
		UIPet1st._request.Unload();
	}

	private static IEnumerator Initialize()
	{
		if (UIPet1st._1st == null)
		{
			UIPet1st._request = GameAssets.LoadAsync<GameObject>("Pet/UI_Pet1st");

			yield return UIPet1st._request;
			UIPet1st._1st = UnityEngine.Object.Instantiate<GameObject>(UIPet1st._request.asset as GameObject).GetComponent<UIPet1st>();
		}
		
	}

	public static IEnumerator Show(UIPet uiBG)
	{
		yield return UIPet1st.Initialize();
		uiBG.Set1st(UIPet1st._1st);
		UIPet1st._1st._uiBG = uiBG;
		UIPet1st._1st.petAssistant.SetUIPet(uiBG);
		UIPet1st._1st.gameObject.SetActive(true);
		UIPet1st._1st.carryTip.SetActive(false);
		UIPet1st._1st.carryArea.ShowCarries();
		if (!UIPet2nd.isHiding)
		{
			UIPet1st._1st.transform.SetAsLastSibling();
		}
		// Killing a running fade without completing it stops a pending Hide from later
		// deactivating the panel being shown.
		DOTween.Kill(UIPet1st._1st.canvasGroup, false);
		UIPet1st._1st.canvasGroup.DOFade(1f, 0.4f).SetEase(Ease.Linear);
		UIPet1st._1st.pages.SetCards(UIPet1st._1st);
	}

	public void Hide()
	{
		DOTween.Kill(this.canvasGroup, false);
		this.canvasGroup.DOFade(0f, 0.4f).SetEase(Ease.Linear).OnComplete(delegate()
		{
			this.gameObject.SetActive(false);
		});
	}

	public void OnCardClick(UIPetCard card)
	{
		// While masking during the pet guide, only card id 4 reacts; an owned resting pet starts a
		// swap, and any other card lifts the mask outside the guide.
		if (UIPet.isMasking)
		{
			if (card.id != 4 && GuideMgr.Instance.IsGuideingById(GuideID.Pet))
			{
				return;
			}

			if (Pet.OwnPet(card.id) && Pet.GetData(card.id).status == PetStatus.rest)
			{
				base.StartCoroutine(this.ReplaceCarry(card));
			}
			else
			{
				if (!GuideMgr.Instance.IsGuideingById(GuideID.Pet))
				{
					this._uiBG.MaskAll(false);
				}
			}
		}
		else
		{
			this._uiBG.Show2nd(card.id);
		}
	}

	/// <summary>
	/// The clicked pet is set to carry even without a cached slot, but then no effect, unmask or
	/// unlock follows.
	/// </summary>
	private IEnumerator ReplaceCarry(UIPetCard card)
	{
		this._uiBG.hasChangedCarryStatus = true;
		PetData data = Pet.GetData(card.id);
		if (data != null)
		{
			data.status = PetStatus.carry;
		}
		if (this.replaceCache != null)
		{
			data = Pet.GetData(this.replaceCache.id);
			if (data != null)
			{
				data.status = PetStatus.rest;
			}
			Vector3 position = this.replaceCache.transform.position;
			Vector3 position2 = card.transform.position;
			AudioPlayer.Play("PetCarry.mp3");
			Global.locked = true;
			Transform transform = UnityEngine.Object.Instantiate<GameObject>(this.effects[0]).transform;
			transform.position = position2;
			UnityEngine.Object.Destroy(transform.gameObject, 0.8f);
			yield return new WaitForSeconds(0.2f);
			// Flight time in seconds is a tenth of the distance: cards 5 units apart give 0.5 s,
			// and interval/dis rises from 0 toward 1 as the curve parameter.
			float dis = (position - position2).magnitude / 10f;
			float interval = 0f;
			Transform trans = UnityEngine.Object.Instantiate<GameObject>(this.effects[1]).transform;
			Vector3[] array = new Vector3[3];
			Vector3 b = (position + position2) / 2f;
			array[0] = b + UnityEngine.Random.onUnitSphere;
			array[0].z = b.z;
			// Candidate control points sit around the midpoint at a random 0.5 to 1.5 per axis
			// times dis*4, with y flipped by direction, and one is picked at random.
			if (b.x > position.x)
			{
				array[1] = b + new Vector3(UnityEngine.Random.value + 0.5f, UnityEngine.Random.value + 0.5f, 0f) * dis * 4f;
				array[2] = b - new Vector3(UnityEngine.Random.value + 0.5f, UnityEngine.Random.value + 0.5f, 0f) * dis * 4f;
			}
			else
			{
				array[1] = b + new Vector3(UnityEngine.Random.value + 0.5f, -UnityEngine.Random.value - 0.5f, 0f) * dis * 4f;
				array[2] = b - new Vector3(UnityEngine.Random.value + 0.5f, -UnityEngine.Random.value - 0.5f, 0f) * dis * 4f;
			}
			b = ((UnityEngine.Random.value <= 0.5f) ? array[2] : array[1]);
			while (dis - interval > 0f)
			{
				trans.position = Bezier.GetPoint(position2, b, position, interval / dis);
				yield return null;
				interval += Time.deltaTime;
			}
			UnityEngine.Object.Destroy(trans.gameObject, 0.1f);
			transform = UnityEngine.Object.Instantiate<GameObject>(this.effects[2]).transform;
			transform.position = position;
			this.replaceCache.Init(card.id, this.carryArea, true);
			this.replaceCache = null;
			yield return new WaitForSeconds(0.5f);
			UnityEngine.Object.Destroy(transform.gameObject);
			this._uiBG.MaskAll(false);
			this.pages.RefreshAllEnergy();
			Global.locked = false;
		}
		yield break;
	}

	public void OnSocketClick(bool isMask)
	{
		if (UIPet.isMasking)
		{
			return;
		}
		this._uiBG.MaskAll(isMask);
	}

	public void ScaleBackAllSockets()
	{
		this.carryArea.ScaleBackAll();
	}

	public void SetReplaceCache(UIPetCarry carry)
	{
		this.replaceCache = carry;
	}

	public Transform Get1stSocket()
	{
		return this.carryArea.Get1stSocket();
	}

	public UIPetCard FindCard(int id)
	{
		return this.pages.FindCard(id);
	}

}
