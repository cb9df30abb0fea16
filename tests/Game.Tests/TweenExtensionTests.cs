/*
 * Checks that a completion callback receives the object passed with it, and that a time scale of
 * two lets a one-second linear move finish within 30 frames.
 */
using DG.Tweening;
using UnityEngine;
using Xunit;

public class TweenExtensionTests
{
    [Fact]
    public void OnCompleteHandsItsParameterOverAndTimeScaleSpeedsTheTween()
    {
        EngineLoop.Reset();
        Transform target = new GameObject("target").transform;
        object received = null;
        target.DOMoveY(10f, 1f).SetEase(Ease.Linear).SetTimeScale(2f).OnComplete(p => received = p, "done");

        EngineLoop.RunFrames(30);
        Assert.Equal(10f, target.position.y, 3);
        Assert.Equal("done", received);
    }
}
