/*
 * Base for per-scene map scripts. Every hook is an empty virtual, so subclasses override only what
 * they need. SetSceneIdBelongTo stores the scene id that subclasses compare against the current
 * scene index.
 */
using UnityEngine;

public class SpecSceneScriptBase : MonoBehaviour
{
    protected int _sceneIdBelongTo;

    public void SetSceneIdBelongTo(int sceneId)
    {
        _sceneIdBelongTo = sceneId;
    }

    public virtual void Initialize(Transform effectWithRollRoot, Transform effectWithOutRollRoot, Transform skyCloudRoot)
    {
    }

    public virtual void UpdateOnViewingIslandChanged(int viewingIslandValue)
    {
    }

    public virtual void UpdateOnRuntimeIslandChanged(int currentSceneIndex, float runtimeIslandValue)
    {
    }

    public virtual void ToggleEnableState(bool enabled)
    {
    }
}
