/*
 * Fades a set of cloud meshes in and out as the runtime island value moves through a show range
 * and then a hide range. Awake computes the two range lengths and collects a material from each
 * target's MeshRenderer. Initialize moves this object under the sky cloud root and sets alpha to
 * zero. Each update that sees a new island value chooses an alpha from the ranges and writes it to
 * "_Alpha" on every material. It then activates the root only while the value lies strictly
 * between the show start and the hide end.
 */
using UnityEngine;


public class MapCommonSkyCloudController : SpecSceneScriptBase
{
	[SerializeField]float _startIslandValueOfShow;
	[SerializeField]float _endIslandValueOfShow;
	[SerializeField]float _startIslandValueOfHide;
	[SerializeField]float _endIslandValueOfHide;

	[SerializeField]GameObject _root;
	[SerializeField]GameObject[] _target;
	
	float _islandValueCache;
	float distanceOfShow;
	float distanceOfHide;
	int count;
	int tempInt;
	Material [] material;


	public MapCommonSkyCloudController()
	{
		// 递增
		_startIslandValueOfShow = 6;
		_endIslandValueOfShow = 9;

		// 递减
		_startIslandValueOfHide = 6;
		_endIslandValueOfHide = 9;

		_islandValueCache = -1;
	}

	
	private void Awake()
	{
		distanceOfShow = _endIslandValueOfShow - _startIslandValueOfShow;
		distanceOfHide = _endIslandValueOfHide - _startIslandValueOfHide;

		count = _target.Length;

		material = new Material[count];
		for (int i = 0; i < count; i++) 
		{
			material [i] = Utils.GetSharedMaterial (_target [i].GetComponent<MeshRenderer> ());
		}
	}


	
	public override void Initialize(Transform effectWithRollRoot, Transform effectWithOutRollRoot, Transform skyCloudRoot)
	{
		MapUtil.ResetParentAndTransformToRaw (this.gameObject, skyCloudRoot.gameObject);

		ResetCloudAlpha (0);
	}
	


	public override void UpdateOnRuntimeIslandChanged(int currentSceneIndex, float runtimeIslandValue)
	{
		// The cache starts at -1, so the first update with any other value always runs; repeats of
		// the same value are skipped.
		if (Mathf.Abs(_islandValueCache - runtimeIslandValue) > Mathf.Epsilon)
		{
			_islandValueCache = runtimeIslandValue;

			if (_islandValueCache < _startIslandValueOfShow)
			{
				ResetCloudAlpha(0);
			}
			else if (_islandValueCache >= _startIslandValueOfShow && _islandValueCache <= _endIslandValueOfShow)
			{
				// Example: with a show range of 6–9 and a value of 7.5, alpha is (7.5 - 6) / 3 =
				// 0.5; a zero-length range jumps straight to 1.
				ResetCloudAlpha(Mathf.Abs(distanceOfShow) < Mathf.Epsilon ? 1 : (_islandValueCache - _startIslandValueOfShow) / distanceOfShow);
			}
			else if (_islandValueCache >= _endIslandValueOfShow && _islandValueCache <= _startIslandValueOfHide)
			{
				// Branches are tested in order and the first match wins. With the default ranges
				// (both 6–9), the show branch catches every value from 6 to 9, so this hold branch
				// and the fade-out branch apply only when the hide range is set after the show
				// range.
				ResetCloudAlpha(1);
			}
			else if (_islandValueCache >= _startIslandValueOfHide && _islandValueCache <= _endIslandValueOfHide)
			{
				// Example: with a hide range of 10–14 and a value of 11, alpha is 1 - 1/4 = 0.75.
				ResetCloudAlpha(Mathf.Abs(distanceOfHide) < Mathf.Epsilon ? 0 : 1 - (_islandValueCache - _startIslandValueOfHide) / distanceOfHide);
			}
			else
			{
				ResetCloudAlpha(0);
			}


			ShowOrHide(_islandValueCache);
		}
	}
	

	void ResetCloudAlpha(float percent)
	{
		// The material array is null until Awake has run.
		if (null != material)
		{
			for (int i = 0; i < count; i++) 
			{
				material [i].SetFloat ("_Alpha", percent);
			}
		}
	}


	void ShowOrHide(float islandValue)
	{
		// The bounds are strict, so the root is inactive exactly at the show start and the hide
		// end, where the computed alpha is 0 anyway.
		bool result = islandValue > _startIslandValueOfShow && islandValue < _endIslandValueOfHide;

		if (result && !_root.activeSelf && null != material) 
		{
			_root.SetActive(true);
		}
		else if(!result && _root.activeSelf)
		{
			_root.SetActive(false);
		}
	}
}
