/*
 * Holds per-scene fog settings and serialized arrays of scene scripts and static-combine roots,
 * and exposes the two arrays through read-only properties.
 */
using UnityEngine;

public class MapSingleSceneRefStub : MonoBehaviour
{
    public bool fog;
    public Color fogColor;
    public float fogStartDistance;
    public float fogEndDistance;

    public SpecSceneScriptBase[] _sceneScriptsArr;

    public Transform[] _staticCombineRootArr;

    public SpecSceneScriptBase[] SceneScriptsArr { get { return _sceneScriptsArr; } }

    public Transform[] StaticCombineRootArr { get { return _staticCombineRootArr; } }

}
