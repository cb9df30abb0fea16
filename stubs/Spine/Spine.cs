// Stand-in for the Spine runtime (namespace Spine): skeleton data, slots and an animation state that times its tracks and raises Complete; nothing is posed or drawn.
// No skeleton file is read, so a blank skeleton's keyed events are those its handlers wait for, as a walked placeholder holds
// the children its walker compares: an animation the game starts (not one set from a Complete, which follows on) raises,
// halfway through its first pass, each event name that a handler subscribed to its state compares its event's name with,
// directly or in a string handler that it holds and hands the name on to.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Spine
{
    public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
    public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

    // Timeline events: raised by name only (see the top of this file)
    public class EventData
    {
        public EventData(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class Event
    {
        public Event(EventData data)
        {
            Data = data;
        }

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

        // Whether the entry raises its events (one the game starts) and has raised them
        internal bool raises, raised;
    }

    public class AnimationState
    {
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        // Set while Complete runs: an animation set then follows on from the one that completed
        bool completing;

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
            return tracks[trackIndex] = new TrackEntry(animation, loop) { raises = !completing };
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
                if (entry.raises && !entry.raised && entry.Time >= d / 2 && Event != null)
                {
                    entry.raised = true;
                    List<string> names = new List<string>();
                    ComparedNames(Event, false, names, 0);
                    foreach (string name in names)
                    {
                        Event(this, i, new Event(new EventData(name)));
                    }
                }
                int passes = d > 0 ? (int)(entry.Time / d) : 1;
                if (!entry.Loop)
                {
                    passes = Math.Min(passes, 1);
                }
                if (passes > entry.completions)
                {
                    entry.completions = passes;
                    completing = true;
                    if (Complete != null) Complete(this, i, passes);
                    completing = false;
                }
            }
        }

        static readonly MethodInfo s_name = typeof(EventData).GetProperty("Name").GetGetMethod();

        // The literals that the handlers compare the event's name with (after EventData.get_Name, or, in a handler the name
        // is handed on to, its string argument: UnityEngine.Placeholder.Compared); a delegate field of a handler's target
        // taking a string is a handler the name is handed on to
        static void ComparedNames(Delegate handlers, bool handedOn, List<string> names, int depth)
        {
            foreach (Delegate handler in handlers.GetInvocationList())
            {
                MethodInfo method = handler.Method;
                foreach (string name in UnityEngine.Placeholder.Compared(method, handedOn ? null : s_name, handedOn ? 0 : -1))
                {
                    if (!names.Contains(name)) names.Add(name);
                }
                MethodBody body = method.GetMethodBody();
                byte[] il = body == null || depth >= 3 || handler.Target == null ? new byte[0] : body.GetILAsByteArray();
                for (int i = 0; i + 5 <= il.Length; i++)
                {
                    FieldInfo field = il[i] == 0x7B ? UnityEngine.Placeholder.Token<FieldInfo>(method, il, i + 1) : null;
                    Delegate next = field != null && field.DeclaringType.IsInstanceOfType(handler.Target) ? field.GetValue(handler.Target) as Delegate : null;
                    ParameterInfo[] p = next == null ? null : next.Method.GetParameters();
                    if (p != null && p.Length == 1 && p[0].ParameterType == typeof(string))
                    {
                        ComparedNames(next, true, names, depth + 1);
                    }
                }
            }
        }
    }
}
