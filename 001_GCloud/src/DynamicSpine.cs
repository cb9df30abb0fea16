using System.Collections;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// A UI spine loaded when it is played: a DynamicSpineConfig names the material and skeleton data,
/// the start animation and the animations that follow it in order.
/// </summary>
public class DynamicSpine : MonoBehaviour
{
    private GameAssetRequest _materialRequest;
    private GameAssetRequest _skelDataRequest;
    private DynamicSpineConfig _config;
    private int _next;
    private bool _startDone;

    /// <summary>
    /// Plays a common reward spine by name on go, adding a DynamicSpine there when it has none.
    /// </summary>
    public static IEnumerator PlayCommonRewardSpine(GameObject go, string spineName)
    {
        DynamicSpine spine = go.EnsureComponent<DynamicSpine>();
        yield return spine.Play(DynamicSpineConfig.CreateByName(spineName), false);
    }

    /// <summary>
    /// Shows the spine, loads the config's assets and starts it; with waitForStart this returns
    /// only once the start animation has played through.
    /// </summary>
    public IEnumerator Play(DynamicSpineConfig config, bool waitForStart)
    {
        gameObject.SetActive(true);
        ReleaseAssets();
        _materialRequest = GameAssets.LoadAsync<Material>(config.materialPath);
        _skelDataRequest = GameAssets.LoadAsync<SkeletonDataAsset>(config.skelDataPath);
        yield return _materialRequest;
        yield return _skelDataRequest;

        SkeletonGraphic graphic = gameObject.EnsureComponent<SkeletonGraphic>();
        graphic.material = _materialRequest.asset as Material;
        graphic.skeletonDataAsset = _skelDataRequest.asset as SkeletonDataAsset;
        graphic.Initialize(true);

        _config = config;
        _next = 0;
        _startDone = false;
        graphic.AnimationState.Complete += OnComplete;
        graphic.AnimationState.Event += config.OnAnimationEvent;
        graphic.AnimationState.SetAnimation(0, config.startAnimationName, config.isStartLoop);
        config.OnPlay();

        if (waitForStart)
        {
            while (_config == config && !_startDone && !config.isStartLoop)
                yield return null;
        }
    }

    private void OnComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        _startDone = true;
        // A looping animation never hands over; otherwise the next follow-up starts.
        if (_config == null || _next >= _config.followUpClipList.Count)
            return;
        if (_next == 0 ? _config.isStartLoop : _config.followUpClipList[_next - 1].isLoop)
            return;
        SpineAnimationNode node = _config.followUpClipList[_next++];
        state.SetAnimation(0, node.name, node.isLoop);
    }

    private void ReleaseAssets()
    {
        if (_materialRequest != null)
            _materialRequest.Unload();
        if (_skelDataRequest != null)
            _skelDataRequest.Unload();
        _materialRequest = null;
        _skelDataRequest = null;
    }

    private void OnDestroy()
    {
        ReleaseAssets();
    }
}
