/*
 * Fades a target mesh's _TintColor alpha in and out as the island value moves, and shows the mesh
 * only in its own scene. Awake caches the material, its tint and the widths of the two ranges.
 * Each update maps the value into the show range, where alpha rises from 0 to _alphaCeil, or into
 * the hide range, where it falls back to 0. Outside both ranges the alpha stays where it was.
 */
using UnityEngine;

public class NightSceneMeteorAndUniverseController : SpecSceneScriptBase
{
    [SerializeField]
    private GameObject _target;
    [SerializeField]
    private float _startIslandValueOfShow = 7f;
    [SerializeField]
    private float _endIslandValueOfShow = 8f;
    [SerializeField]
    private float _startIslandValueOfHide = 13f;
    [SerializeField]
    private float _endIslandValueOfHide = 14f;
    [SerializeField]
    private float _alphaCeil = 0.518f;

    private float _currentPercentCache = -1f;
    private float distanceOfShow;
    private float distanceOfHide;
    private Material _targetMaterial;
    private Color _tintColorCache;

    private void Awake()
    {
        _targetMaterial = Utils.GetSharedMaterial(_target.GetComponent<MeshRenderer>());
        _tintColorCache = _targetMaterial.GetColor("_TintColor");
        distanceOfShow = _endIslandValueOfShow - _startIslandValueOfShow;
        distanceOfHide = _endIslandValueOfHide - _startIslandValueOfHide;
    }

    public override void Initialize(Transform effectWithRollRoot, Transform effectWithOutRollRoot, Transform skyCloudRoot)
    {
        MapUtil.ResetParentAndTransformToRaw(gameObject, effectWithOutRollRoot.gameObject);
    }

    public override void UpdateOnRuntimeIslandChanged(int currentSceneIndex, float viewingIslandValue)
    {
        gameObject.SetActive(currentSceneIndex == _sceneIdBelongTo);
        if (viewingIslandValue >= _startIslandValueOfShow && viewingIslandValue <= _endIslandValueOfShow)
        {
            // With the defaults, a value of 7.5 gives 0.5, so alpha is 0.518 × 0.5 = 0.259.
            ResetSkyAlpha((viewingIslandValue - _startIslandValueOfShow) / distanceOfShow);
        }
        else if (viewingIslandValue >= _startIslandValueOfHide && viewingIslandValue <= _endIslandValueOfHide)
        {
            // With the defaults, a value of 13.25 gives 1 − 0.25 = 0.75.
            ResetSkyAlpha(1f - (viewingIslandValue - _startIslandValueOfHide) / distanceOfHide);
        }
    }

    private void ResetSkyAlpha(float percent)
    {
        // The −1 starting cache makes the first call always write; later calls with the same
        // percent skip SetColor.
        if (Mathf.Abs(percent - _currentPercentCache) > Mathf.Epsilon)
        {
            _currentPercentCache = percent;
            _tintColorCache.a = _alphaCeil * _currentPercentCache;
            _targetMaterial.SetColor("_TintColor", _tintColorCache);
        }
    }
}
