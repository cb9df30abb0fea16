/*
 * Slides each cloud transform along its local x axis as the runtime island value moves between a
 * start and an end value. Awake must run before any island update, because it fills the
 * start-position and target-distance arrays that the update reads. Each update maps the island
 * value to a 0–1 fraction, cubes it, scales it by _percentOffset and the cloud's target distance,
 * and adds the result to the cloud's recorded start position.
 */
using UnityEngine;

public class MapCommonSceneCloudController : SpecSceneScriptBase
{
	[SerializeField]Transform[] _cloudObjects;
	[SerializeField]float _percentOffset;
	[SerializeField]float _startIslandValue;
	[SerializeField]float _endIslandValue;

	
	float _mapIslandIdCache;
	Vector3[] _vecStart;
	float[] _targetDistance;
	float _percentOfPosition;

	float distanceBetweenStartAndEndIslandValue;


    public MapCommonSceneCloudController()
    {
		_percentOffset = 0.7f;
		_mapIslandIdCache = -1;
	}

	

	private void Awake() 
	{
		int count = _cloudObjects.Length;

		_vecStart = new Vector3[count];
		_targetDistance = new float[count];

		for (int i = 0; i < count; i++) 
		{
			_vecStart [i] = _cloudObjects [i].localPosition;

			// 计算目标偏移距离，子对象的偏移要一起考虑在内
			Transform childTrans = _cloudObjects [i].transform.childCount > 0 ? _cloudObjects [i].transform.GetChild (0) : null;
			if (childTrans != null) 
			{
				// The target distance adds the first child's local x to the cloud's own local x;
				// any children after the first are not considered.
				_targetDistance [i] = _cloudObjects [i].localPosition.x + childTrans.localPosition.x;
			} 
			else 
			{
				_targetDistance [i] = _cloudObjects [i].localPosition.x;
			}
		}

		distanceBetweenStartAndEndIslandValue = _endIslandValue - _startIslandValue;
	}




	/// <summary>
	/// When the island value is outside the start–end range, the fraction is left as it was, so the
	/// clouds stay at their last placement.
	/// </summary>
	public override void UpdateOnRuntimeIslandChanged(int currentSceneIndex, float runtimeIslandValue)
	{
		// 计算偏移百分比
		if (runtimeIslandValue >= _startIslandValue && runtimeIslandValue <= _endIslandValue) 
		{
			// 场景内的百分比
			_percentOfPosition = (runtimeIslandValue - _startIslandValue) / distanceBetweenStartAndEndIslandValue;
		}

		// 更新云朵位置
		for (int i = 0; i < _cloudObjects.Length; i++)
        {
			Vector3 p = _vecStart [i];
			// Example: fraction 0.5, target distance 10 and the default offset 0.7 give x + 10 *
			// 0.125 * 0.7 = x + 0.875; at fraction 1 the shift is 0.7 of the target distance.
			p.x += _targetDistance [i] * _percentOfPosition * _percentOfPosition * _percentOfPosition * _percentOffset;

			_cloudObjects [i].localPosition = p;
		}
	}

	
	public void ResetParentTo(Transform parentT)
    {
		// Passing true keeps the world position, rotation and scale while the parent changes.
		transform.SetParent (parentT, true);
	}
}
