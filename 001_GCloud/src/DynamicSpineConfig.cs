/*
 * Holds everything needed to play a Spine animation: the material and skeleton data paths, a start
 * animation, an ordered list of follow-up clips, and two callbacks. The static factories fill the
 * paths from the "Common_Reward" templates or from given paths, then queue the default "chuxian"
 * start followed by the looping "loop". Whatever plays the animation is expected to call OnPlay
 * when it starts and to route Spine events to OnAnimationEvent, which passes each event's name on
 * to the registered handler.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine;

/// <summary>
/// 通用动态spine帧动画 动画节点
/// </summary>
public class SpineAnimationNode
{
    public string name;
    public bool isLoop;

    /// <summary>
    /// One entry in the follow-up queue: the clip name and whether it loops.
    /// </summary>
    public SpineAnimationNode(string n, bool loop)
    {
        name = n;
        isLoop = loop;
    }
}

/// <summary>
/// 通用动态spine帧动画配置类
/// </summary>
public class DynamicSpineConfig
{
    /// <summary>
    /// The name fills both {0} slots; for example "Box" gives
    /// "Common_Reward/Spine_Box/Box_Material".
    /// </summary>
    public const string CommonSpineMatPath = "Common_Reward/Spine_{0}/{0}_Material";
    public const string CommonSpineSkelDataPath = "Common_Reward/Spine_{0}/{0}_SkeletonData";
    public const string DefaultStartAnimation = "chuxian"; // 默认起始动画
    public const string DefaultLoopAnimation = "loop"; // 默认起始动画结束后就转为播放此循环动画

    public string materialPath = null;
    public string skelDataPath = null;
    public string startAnimationName = null; // 播放此动画后 会自动播放完 followUpClipList 中的所有动画
    public bool isStartLoop = false; // StartAnimation是否是循环动画
    /// <summary>
    /// followUpClipList中的所有clip 会在 StartAnimation 播放结束后 按照顺序 自动播放完
    /// </summary>
    public List<SpineAnimationNode> followUpClipList = new List<SpineAnimationNode>();

    private System.Action _onPlayCallback;
    private System.Action<string> _animationEventHandler;

    /// <summary>
    ///  通用动态spine帧动画配置构造函数 
    /// </summary>
    public DynamicSpineConfig(string matPath, string skelPath, string startAniName, bool startLoop = false)
    {
        materialPath = matPath;
        skelDataPath = skelPath;
        startAnimationName = startAniName;
        isStartLoop = startLoop;
        followUpClipList.Clear();
    }

    /// <summary>
    ///  通用动态spine帧动画配置构造函数 
    ///  与构造函数1主要区别是 matPath skelPath 是拼接来的 只需输入动画名即可
    /// </summary>
    public DynamicSpineConfig(string spineName, string startAniName, bool startLoop = false)
    {
        // Builds the same paths as CreateByName but queues no follow-up clips; callers add them.
        materialPath = string.Format(CommonSpineMatPath, spineName);
        skelDataPath = string.Format(CommonSpineSkelDataPath, spineName);
        startAnimationName = startAniName;
        isStartLoop = startLoop;
        followUpClipList.Clear();
    }

    /// <summary>
    ///  根据通用动态spine帧动画资源名生成对应的配置
    /// </summary>
    public static DynamicSpineConfig CreateByName(string spineName)
    {
        string matPath = string.Format(CommonSpineMatPath, spineName);
        string skelPath = string.Format(CommonSpineSkelDataPath, spineName);
        return SpineWithDefaultConfig(matPath, skelPath);
    }

    /// <summary>
    /// 使用默认的配置 用于指定材质 骨骼资源
    /// </summary>
    public static DynamicSpineConfig SpineWithDefaultConfig(string matPath, string skelPath)
    {
        // The start clip is non-looping, so playback can move on to the looping follow-up.
        DynamicSpineConfig config = new DynamicSpineConfig(matPath, skelPath, DefaultStartAnimation);
        config.AddFollowUpAnimation(DefaultLoopAnimation, true);
        return config;
    }

    /// <summary>
    /// 添加要播放的动画 注意顺序
    /// </summary>
    public void AddFollowUpAnimation(string animationName, bool isLoop)
    {
        // Appends to the end, so call order is play order; duplicates are kept.
        followUpClipList.Add(new SpineAnimationNode(animationName, isLoop));
    }

    /// <summary>
    /// 添加要播放的动画 注意顺序
    /// </summary>
    public void AddFollowUpAnimation(SpineAnimationNode node)
    {
        followUpClipList.Add(node);
    }

    /// <summary>
    /// 设置 OnPlay 时调用的回调
    /// </summary>
    public void SetOnPlayCallback(System.Action callback)
    {
        // Replaces any earlier callback; null clears it.
        _onPlayCallback = callback;
    }

    /// <summary>
    /// 在动画播放过程中 回调事件
    /// </summary>
    public void SetEventHandler(System.Action<string> handler)
    {
        _animationEventHandler = handler;
    }

    public void OnPlay()
    {
        if (_onPlayCallback != null)
        {
            _onPlayCallback();
        }

        // Cleared after the call, so each callback that is set fires at most once, even if OnPlay
        // runs again.
        _onPlayCallback = null;
    }

    public void OnAnimationEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (_animationEventHandler != null)
        {
            // Only the event's data name reaches the handler; with no handler set, events are
            // dropped.
            _animationEventHandler(e.Data.Name);
        }
    }

}
