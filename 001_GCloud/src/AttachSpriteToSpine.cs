using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// A spine character whose slot can show a sprite (a role picture), with a list of animations
/// played one after another and its animation events passed on by name.
/// </summary>
[RequireComponent(typeof(SkeletonAnimation))]
public class AttachSpriteToSpine : MonoBehaviour
{
    private List<string> _animations = new List<string>();
    private bool _loopLast;
    private int _current;
    private Action<string> _eventHandler;
    private bool _isHooked;

    private SkeletonAnimation Spine
    {
        get { return GetComponent<SkeletonAnimation>(); }
    }

    public void Attach(Sprite sprite, string slotName, float spriteScale = 1f)
    {
        SpineUtils.AttachSpriteToSpine(Spine, sprite, slotName, spriteScale);
    }

    /// <summary>
    /// Plays the animations in order; with loopLast the last one keeps looping.
    /// </summary>
    public void PlayAnimationList(List<string> animations, bool loopLast)
    {
        HookState();
        _animations = new List<string>(animations);
        _loopLast = loopLast;
        _current = 0;
        PlayCurrent();
    }

    public void SetAnimationEventHandler(Action<string> handler)
    {
        HookState();
        _eventHandler = handler;
    }

    private void HookState()
    {
        if (_isHooked)
            return;
        _isHooked = true;
        Spine.state.Complete += OnComplete;
        Spine.state.Event += OnEvent;
    }

    private void PlayCurrent()
    {
        if (_current >= _animations.Count)
            return;
        bool loop = _loopLast && _current == _animations.Count - 1;
        Spine.state.SetAnimation(0, _animations[_current], loop);
    }

    private void OnComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        if (_current < _animations.Count - 1)
        {
            ++_current;
            PlayCurrent();
        }
    }

    private void OnEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (_eventHandler != null)
            _eventHandler(e.Data.Name);
    }
}
