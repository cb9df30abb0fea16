/*
 * Builds path markers along each island's Bezier curve and shows or hides them by island id. Awake
 * hides the prefab templates. GenerateIslandPath clones them under one root per island, kept in a
 * dictionary so each island gets at most one path. SetMaxIslandId later toggles those roots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIMapAerialViewPathManager : MonoBehaviour
{
    
    [SerializeField] 
    private GameObject[] _objNodePrefabs;
    
    [SerializeField] 
    private GameObject _objInstanceRoot; 

    private Dictionary<int, GameObject> _dicIslandPaths = new Dictionary<int, GameObject>();

    private void Awake()
    {
        if (_objNodePrefabs != null)
        {
            for (int i = 0; i < _objNodePrefabs.Length; ++i)
            {
                MapUtil.SetGameObjectActiveStateSafe(false, _objNodePrefabs[i]);
            }
        }
    }

    public void GenerateIslandPath(UIMapAerialViewIsland island)
    {
        if (_objNodePrefabs == null || _objNodePrefabs.Length <= 0)
        {
            return;
        }

        if (island != null 
            && island.BezierCurveForPathGen != null
            && !_dicIslandPaths.ContainsKey(island.IslandId))
        {
            BezierCurve curve = island.BezierCurveForPathGen;
            // Places about one node per 0.28 units of curve length, with at least one node. A
            // length of 1.4 gives 5 nodes.
            int nodeCount = Math.Max(1, (int)(curve.length / 0.28f));
            int j = 0;
            GameObject objNodePrefab = _objNodePrefabs[j];
            
            GameObject root = new GameObject("PathNode#" + island.IslandId);
            root.AddComponent<RectTransform>();
            MapUtil.ResetParentAndTransformToRaw(root, _objInstanceRoot);
            // The root is registered before the nodes are built, so a repeat call for this island
            // returns without generating anything.
            _dicIslandPaths[island.IslandId] = root;

            for (int i = 0; i < nodeCount; ++i)
            {
                var obj = GameObject.Instantiate(objNodePrefab);
                // Nodes sit at the middle of n equal parameter steps. For 5 nodes, t/n is 0.1,
                // 0.3, 0.5, 0.7 and 0.9.
                float t = i + 0.5f;
                
                Vector3 pos = curve.GetPointAt(t / nodeCount);

                Vector3 prePos = curve.GetPointAt((t - 0.1f) / nodeCount);
                Vector3 postPos = curve.GetPointAt((t + 0.1f) / nodeCount);

                // The slope comes from samples a tenth of a step on either side, and 57.29578
                // converts radians to degrees. Mathf.Atan returns -90..90, so rot falls within
                // 0..180 whatever the travel direction. A dx of zero divides to infinity, which
                // gives 90 + 90.
                float da = postPos.y - prePos.y;
                float db = postPos.x - prePos.x;
                float rot = 57.29578f * Mathf.Atan(da / db) + 90f;
                
                MapUtil.ResetParentAndTransformToRaw(obj, root.gameObject);
                // Position is set in world space after parenting, while the rotation is set
                // relative to the root.
                obj.transform.position = pos;
                obj.transform.localRotation = Quaternion.Euler(0f, 0f, rot);
                obj.gameObject.SetActive(true);

                // Prefabs are used in rotation; with two prefabs the nodes alternate A, B, A.
                j = (j + 1) % _objNodePrefabs.Length;
                objNodePrefab = _objNodePrefabs[j];
            }
        }
    }

    public void SetMaxIslandId(int maxIslandId)
    {
        foreach (var vKVP in _dicIslandPaths)
        {
            // Affects only paths already generated: those with an id up to maxIslandId are shown
            // and the rest are hidden.
            MapUtil.SetGameObjectActiveStateSafe(vKVP.Key <= maxIslandId, vKVP.Value);
        }
    }
}
