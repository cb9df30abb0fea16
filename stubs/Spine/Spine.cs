// Stand-in for the Spine runtime (namespace Spine): skeleton data, slots and an animation state that times its tracks and raises Complete (no animation data is loaded, so no keyed event); nothing is posed or drawn.
using System;
using System.Collections.Generic;

namespace Spine
{
    public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
    public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

    // Timeline events: no animation data is loaded, so none is ever raised
    public class EventData
    {
        public string Name { get; private set; }
    }

    public class Event
    {
        public EventData Data { get; private set; }
    }

    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; private set; }
        public float Duration { get; set; }
    }

    public class SlotData
    {
        public SlotData(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class SkeletonData
    {
        // Duration given to an animation the data does not define (no skeleton file is read)
        public const float DefaultDuration = 1f;

        public readonly List<Animation> Animations = new List<Animation>();
        public readonly List<SlotData> Slots = new List<SlotData>();

        // An unknown name is taken as an animation of the default duration
        public Animation FindAnimation(string animationName)
        {
            if (string.IsNullOrEmpty(animationName))
            {
                return null;
            }
            Animation a = Animations.Find(x => x.Name == animationName);
            if (a == null)
            {
                a = new Animation(animationName, DefaultDuration);
                Animations.Add(a);
            }
            return a;
        }
    }

    public class Skin
    {
    }

    public class Attachment
    {
        public Attachment(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class AtlasPage
    {
        public string name;
        public object rendererObject;
    }

    public class AtlasRegion
    {
        public string name;
        public AtlasPage page;
    }

    public class RegionAttachment : Attachment
    {
        public RegionAttachment(string name) : base(name)
        {
            ScaleX = ScaleY = 1;
        }

        public float ScaleX { get; set; }
        public float ScaleY { get; set; }
        public object RendererObject { get; set; }

        // Nothing is drawn, so there are no vertex offsets to refresh
        public void UpdateOffset()
        {
        }
    }

    public class Slot
    {
        public Slot(SlotData data)
        {
            Data = data;
        }

        public SlotData Data { get; private set; }
        public Attachment Attachment { get; set; }
    }

    public class Skeleton
    {
        public Skeleton(SkeletonData data)
        {
            Data = data;
            foreach (SlotData s in data.Slots)
            {
                Slots.Add(new Slot(s));
            }
        }

        public SkeletonData Data { get; private set; }
        public float Time { get; private set; }
        public readonly List<Slot> Slots = new List<Slot>();

        // An unknown name is taken as a slot the skeleton file would define (no file is read)
        public Slot FindSlot(string slotName)
        {
            Slot slot = Slots.Find(s => s.Data.Name == slotName);
            if (slot == null && !string.IsNullOrEmpty(slotName))
            {
                SlotData data = new SlotData(slotName);
                Data.Slots.Add(data);
                slot = new Slot(data);
                Slots.Add(slot);
            }
            return slot;
        }

        public void Update(float delta)
        {
            Time += delta;
        }
    }

    public class AnimationStateData
    {
        public AnimationStateData(SkeletonData skeletonData)
        {
            SkeletonData = skeletonData;
        }

        public SkeletonData SkeletonData { get; private set; }

        // Without a pose there is nothing to blend
        public void SetMix(string fromName, string toName, float duration)
        {
        }
    }

    public class TrackEntry
    {
        internal TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            Loop = loop;
        }

        public Animation Animation { get; private set; }
        public bool Loop { get; private set; }
        public float Time { get; internal set; }

        // Passes through the end so far (a non-looping entry completes once)
        internal int completions;
    }

    public class AnimationState
    {
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data)
        {
            Data = data;
        }

        public AnimationStateData Data { get; private set; }

        public event CompleteDelegate Complete;
        public event EventDelegate Event;

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = Data.SkeletonData.FindAnimation(animationName);
            if (animation == null)
            {
                throw new ArgumentException("Animation not found: " + animationName);
            }
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            return tracks[trackIndex] = new TrackEntry(animation, loop);
        }

        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                if (entry == null)
                {
                    continue;
                }
                float d = entry.Animation.Duration;
                entry.Time += delta;
                int passes = d > 0 ? (int)(entry.Time / d) : 1;
                if (!entry.Loop)
                {
                    passes = Math.Min(passes, 1);
                }
                if (passes > entry.completions)
                {
                    entry.completions = passes;
                    if (Complete != null) Complete(this, i, passes);
                }
            }
        }
    }
}
