/*
 * Instantiates handbook page prefabs side by side under one root and slides that root so the
 * chosen page is in view. Pages are added one per frame, 497.2 units apart, and IsPagesFilled
 * turns true only after the last one, so Show and MoveContent need those children to exist first.
 * MoveContent holds Global.locked during its tween.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class HandbookImgMgr : MonoBehaviour
{
	public Material material;
	[SerializeField]
	private RectTransform _root;
	[SerializeField]
	private float _shineSpeed = 1f;
	public bool IsPagesFilled { get; private set; }
	public GameObject CurPage { get; private set; }
	
	public void OnLoadABCallBack(GameObject[] pages)
	{
		CoroutineProxy.Start(InitPages(pages));
	}

	private IEnumerator InitPages(GameObject[] pages)
	{
		for (int i = 0; i < pages.Length; i++)
		{
			yield return null;
			RectTransform tmp = Instantiate(pages[i]).transform as RectTransform;
			tmp.SetParent(_root, false);
			// Page i sits at x = 497.2 * i, so page 3 starts at 1491.6.
			tmp.anchoredPosition = new Vector2(497.2f * i, 0);
		}
		IsPagesFilled = true;
	}
	
	public void Show(int page)
	{
		CurPage = _root.GetChild(page).gameObject;
		// Shifting the root by the negative page offset brings that page to x = 0: page 2 gives
		// -994.4 against its 994.4.
		_root.anchoredPosition = new Vector2(-497.2f * page, 0f);
		if(_shineSpeed <= 0)
			_shineSpeed = 1f;
		for (int i = 0; i < _root.childCount; i++)
		{
			// Every page gets the material, not just the shown one; each child needs a
			// HandbookPage component.
			_root.GetChild(i).GetComponent<HandbookPage>().SetImgsColor(material);
		}
	}

	public void MoveContent(int page)
	{
		Global.locked = true;
		
		CurPage = _root.GetChild(page).gameObject;
		// The lock is released only in OnComplete, so input stays blocked for the 0.3 second
		// slide.
		_root.DOAnchorPosX(-497.2f * page, 0.3f).OnComplete(()=>
		{
			Global.locked = false;
		});
	}
}
