/*
 * Lays out the horizontally scrolled card pages, fills them from a pool with one card per pet id,
 * and snaps the scroll between pages on left or right finger swipes while updating the page dots.
 * InitSize must run before swipes are handled, since it computes gap, the normalized scroll step
 * between neighbouring pages.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lean;

public class UIPet1stPages : MonoBehaviour
{
	[SerializeField]
	private GameObject cardPre;
	private ObjectPool cardPool;

	[SerializeField]
	private ScrollRect scrollRect;
	[SerializeField]
	private RectTransform[] pages;

	[SerializeField]
	private Sprite pointNormal;
	[SerializeField]
	private Sprite pointFocus;
	[SerializeField]
	private Image[] pagePoints;

	private UIPet1st _1st;
	private List<UIPetCard> cardList = new List<UIPetCard>();

	private float gap;

	private void Awake()
	{
		this.cardPool = new ObjectPool(this.cardPre, 6, true);
	}

	private void OnEnable()
	{
		LeanTouch.OnFingerSwipe += this.OnFingerSwipe;
	}

	private void OnDisable()
	{
		LeanTouch.OnFingerSwipe -= this.OnFingerSwipe;
	}

	/// <summary>
	/// Left swipes target stops above the current position and right swipes stops below it, each
	/// also focusing the matching page dot; with two pages gap is 1, so a left swipe goes to 1 and
	/// a right swipe to 0.
	/// </summary>
	private void OnFingerSwipe(LeanFinger finger)
	{
		if (finger.Direction == SwipeDirection.Left)
		{
			for (int i = 1; (float)i * this.gap <= 1f; i++)
			{
				if ((float)i * this.gap > this.scrollRect.horizontalNormalizedPosition)
				{
					this.scrollRect.DOHorizontalNormalizedPos((float)i * this.gap, 0.4f, false);
					this.SetPagePoints(i);
				}
			}
		}
		if (finger.Direction == SwipeDirection.Right)
		{
			for (int j = this.pages.Length - 2; (float)j * this.gap >= 0f; j--)
			{
				if ((float)j * this.gap < this.scrollRect.horizontalNormalizedPosition)
				{
					this.scrollRect.DOHorizontalNormalizedPos((float)j * this.gap, 0.4f, false);
					this.SetPagePoints(j);
				}
			}
		}
	}

	private void SetPagePoints(int focusIndex)
	{
		for (int i = 0; i < this.pagePoints.Length; i++)
		{
			this.pagePoints[i].sprite = this.pointNormal;
		}
		this.pagePoints[focusIndex].sprite = this.pointFocus;
	}

	/// <summary>
	/// True when the position lies between page stops: with gap 0.5, a position of 0.75 gives 1.5,
	/// whose fraction 0.5 is non-zero.
	/// </summary>
	private bool needAutoMove
	{
		get
		{
			if (this.scrollRect.horizontalNormalizedPosition > 1f || this.scrollRect.horizontalNormalizedPosition < 0f)
			{
				return false;
			}
			float num = this.scrollRect.horizontalNormalizedPosition / this.gap;
			num -= (float)((int)num);
			return num != 0f;
		}
	}

	public void InitSize()
	{
		this.scrollRect.content.sizeDelta = new Vector2(this.scrollRect.viewport.rect.width * 2f, 0f);
		// Cells take a third of the viewport width and half its height, giving the 3 by 2 grid of
		// six cards per page that SetCards relies on.
		Vector2 cellSize = new Vector2(this.scrollRect.viewport.rect.width / 3f, this.scrollRect.viewport.rect.height / 2f);
		for (int i = 0; i < this.pages.Length; i++)
		{
			this.pages[i].sizeDelta = new Vector2(this.scrollRect.viewport.rect.width, 0f);
			this.pages[i].anchoredPosition = new Vector2((float)i * (this.scrollRect.viewport.rect.width + 0f), 0f);
			this.pages[i].GetComponent<GridLayoutGroup>().cellSize = cellSize;
		}
		// Clamping keeps a single page from dividing by zero: one page gives gap 1.
		this.gap = 1f / (float)Mathf.Clamp(this.pages.Length - 1, 1, 2147483647);
	}

	public void SetCards(UIPet1st uiPet1st)
	{
		this.cardPool.Recycle();
		this.cardList.Clear();
		this._1st = uiPet1st;
		int num = 0;
		foreach (int id in Pet.GetAllIDs())
		{
			UIPetCard component = this.cardPool.Retrive().GetComponent<UIPetCard>();
			// Six cards go on each page: cards 0 to 5 fill page 0, and the seventh card starts
			// page 1.
			component.transform.SetParent(this.pages[num++ / 6], false);
			component.Init(id, this._1st);
			this.cardList.Add(component);
		}
	}

	public UIPetCard FindCard(int id)
	{
		foreach (UIPetCard uipetCard in this.cardList)
		{
			if (uipetCard.id == id)
			{
				return uipetCard;
			}
		}
		return null;
	}

	public void RefreshAllEnergy()
	{
		foreach (UIPetCard uipetCard in this.cardList)
		{
			uipetCard.RefreshEnergy();
		}
	}
}
