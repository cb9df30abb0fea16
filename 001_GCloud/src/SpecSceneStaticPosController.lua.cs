/*
 * Moves itself under the roll-free effect root on Initialize, then stays active only while the
 * current scene index matches its own scene id.
 */
using UnityEngine;

public class SpecSceneStaticPosController : SpecSceneScriptBase
{
    public override void Initialize(Transform effectWithRollRoot, Transform effectWithOutRollRoot, Transform skyCloudRoot)
    {
        MapUtil.ResetParentAndTransformToRaw(gameObject, effectWithOutRollRoot.gameObject);
    }

    public override void UpdateOnRuntimeIslandChanged(int currentSceneIndex, float viewingIslandValue)
    {
        gameObject.SetActive(currentSceneIndex == _sceneIdBelongTo);
    }
}
