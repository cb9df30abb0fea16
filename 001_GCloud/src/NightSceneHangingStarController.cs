/*
 * Plays a staggered show or hide of hanging star items when the viewed island enters or leaves a
 * start–end range, which defaults to 4–11. Awake initializes each item with 1000. A change in the
 * viewed island opens a window in which Play runs once. Play acts only when the value crosses the
 * range edge, tracked by _isPlay. The delays follow Fibonacci numbers of each item's position: on
 * show the first item starts at once, and on hide the last item does.
 */
using System.Collections.Generic;
using UnityEngine;

public class NightSceneHangingStarController : SpecSceneScriptBase
{
	[SerializeField]NightSceneHangingStarItem[] _hangingStarsItem;
	[SerializeField]float startIsland;
	[SerializeField]float endIsland;

	int _starCount;

	bool _isPlay;
	bool _isPlayFinish = true;
	float _islandValue = -1;

	readonly Dictionary<int, int> _dicFibonacciCache = new Dictionary<int, int>();
	
	public NightSceneHangingStarController()
	{
		startIsland = 4;
		endIsland = 11;
	}
	
	
	private void Awake()
	{
		_starCount = _hangingStarsItem.Length;
		for (int i = 0; i < _starCount; i++) 
		{
			_hangingStarsItem [i].Init (1000);
		}
	}


	void Play(float mIslandValue)
	{
		// Play proceeds only while _isPlayFinish is false, which UpdateOnViewingIslandChanged sets
		// just around its call.
		if(_isPlayFinish) return;

		if (mIslandValue >= startIsland && mIslandValue <= endIsland) {
			if (!_isPlay) 
			{
				_isPlay = true;

				Show();
			}
		} 
		else 
		{
			if (_isPlay) 
			{
				_isPlay = false;
				
				Hide ();
			}
		}
	}


	void Show()
	{
		for (int i = 0; i < _starCount; i++) 
		{
			_hangingStarsItem [i].gameObject.SetActive (true);
			// Example: indices 0 to 4 get delays of 0, 0.13, 0.13, 0.26 and 0.39.
			_hangingStarsItem [i].Show(Fibonacci(i) * 0.13f);
		}
	}
	

	int Fibonacci(int num)
	{
		if (num < 1)
			return 0;
		if (num == 1 || num == 2)
			return 1;

		// Results from 3 upward are memoized per number, so the repeated calls from Show and Hide
		// are cheap; 1 and 2 return 1 directly.
		if (!_dicFibonacciCache.ContainsKey (num)) 
		{
			_dicFibonacciCache[num] = Fibonacci (num - 1) + Fibonacci (num - 2);
		}

		return _dicFibonacciCache[num];
	}
	

	void Hide()
	{
		for (int i = _starCount - 1; i >= 0; i--) 
		{
			_hangingStarsItem [i].gameObject.SetActive (true);
			// The order is reversed: the last item gets Fibonacci(0) = 0, and earlier items wait
			// longer with a 0.15 factor. Each item is made active first so its hide can play.
			_hangingStarsItem [i].Hide(Fibonacci(_starCount -1 - i) * 0.15f);
		}
	}





	public override void UpdateOnViewingIslandChanged(int viewingIslandValue)
	{
		// _islandValue starts at -1, and a repeated value does nothing.
		if(_isPlayFinish && Mathf.Abs(_islandValue - viewingIslandValue) > Mathf.Epsilon)
		{
			_isPlayFinish = false;
			_islandValue = viewingIslandValue;

			Play(_islandValue);
			
			_isPlayFinish = true;
		}
	}
}
