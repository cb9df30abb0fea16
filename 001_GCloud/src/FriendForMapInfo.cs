/*
 * Shows a popup with a friend's name and star count, lined up horizontally with a target on the
 * map, and uses HOTween to grow it in and shrink it out. Show and Hide share the IsBusy flag:
 * while a show or hide is still running, new calls return at once. The flag is cleared by the
 * tween's completion callback or on the immediate paths. lastTarget holds the target of the last
 * finished show, so showing that same target again skips the grow animation.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using UnityEngine.UI;

public class FriendForMapInfo : MonoBehaviour
{
	[SerializeField]
	private Text Name;

	[SerializeField]
	private Text StarCount;

	private RectTransform rt;

	private RectTransform lastTarget;

	private bool isBusy;

	private bool IsBusy
	{
		get
		{
			return isBusy;
		}
		set
		{
			isBusy = value;
		}
	}

	private void Awake()
	{
		rt = GetComponent<RectTransform>();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void Show(string name, int starcount, RectTransform target)
	{
		if (!IsBusy)
		{
			IsBusy = true;
			base.gameObject.SetActive(false);
			Name.text = name;
			StarCount.text = starcount.ToString();
			// Only the target's x is copied; the popup keeps its own y and z, so it moves sideways
			// at a fixed height.
			rt.anchoredPosition3D = new Vector3(target.anchoredPosition3D.x, rt.anchoredPosition3D.y, rt.anchoredPosition3D.z);
			_Show(target);
		}
	}

	private void _Show(RectTransform target)
	{
		KillHOTween();
		if (ZhanKai(target))
		{
			rt.localScale = Vector3.one * 0.4f;
			SetGameActive(true);
			HOTween.To(rt, 0.2f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.Linear).OnComplete(delegate
			{
				lastTarget = target;
				IsBusy = false;
			}));
		}
		else if (rt.localEulerAngles == Vector3.zero)
		{
			SetGameActive(true);
			IsBusy = false;
		}
	}

	public void Hide(bool immediately = false)
	{
		if (!IsBusy)
		{
			IsBusy = true;
			KillHOTween();
			if (!base.gameObject.activeSelf)
			{
				SetGameActive(false);
				IsBusy = false;
			}
			else
			{
				lastTarget = null;
				if (immediately)
				{
					SetGameActive(false);
					IsBusy = false;
				}
				else
				{
					// The popup shrinks to 0.4 scale over 0.1 s, is then turned off, and its scale
					// is reset to one. lastTarget was cleared above, so the next Show always
					// grows.
					HOTween.To(rt, 0.1f, new TweenParms().Prop("localScale", Vector3.one * 0.4f).Ease(EaseType.Linear).OnComplete(delegate
					{
						SetGameActive(false);
						IsBusy = false;
						rt.localScale = Vector3.one;
					}));
				}
			}
		}
	}

	private bool ZhanKai(RectTransform target)
	{
		return target != lastTarget;
	}

	private void KillHOTween()
	{
		HOTween.Kill(rt);
	}

	private void SetGameActive(bool active)
	{
		base.gameObject.SetActive(active);
	}
}
