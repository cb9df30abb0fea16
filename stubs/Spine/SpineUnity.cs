// Stand-in for the Spine runtime's Unity components (Spine.Unity, Spine.Unity.Modules): skeleton components that time their animations on the engine clock; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineSlot : PropertyAttribute
    {
    }

    public class SkeletonDataAsset : ScriptableObject
    {
        SkeletonData skeletonData;

        // No skeleton file is read: the data starts empty and knows what is added to it
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData == null)
            {
                skeletonData = new SkeletonData();
            }
            return skeletonData;
        }

        internal static SkeletonData DataOf(SkeletonDataAsset asset)
        {
            return asset != null ? asset.GetSkeletonData(false) : new SkeletonData();
        }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public float timeScale = 1;
        public Skeleton skeleton;
        public Spine.AnimationState state;

        public Skeleton Skeleton
        {
            get { return skeleton; }
        }

        public string AnimationName
        {
            get
            {
                TrackEntry entry = state == null ? null : state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
        }

        void Awake()
        {
            Initialize(false);
        }

        public void Initialize(bool overwrite)
        {
            if (state != null && !overwrite)
            {
                return;
            }
            skeleton = new Skeleton(SkeletonDataAsset.DataOf(skeletonDataAsset));
            state = new Spine.AnimationState(new AnimationStateData(skeleton.Data));
        }

        void Update()
        {
            Update(Time.deltaTime);
        }

        public void Update(float deltaTime)
        {
            if (state == null)
            {
                return;
            }
            deltaTime *= timeScale;
            // Unlike Spine's component, the state is never applied to the skeleton and no world
            // transforms are computed, so only the clocks advance.
            skeleton.Update(deltaTime);
            state.Update(deltaTime);
        }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1;
        public bool UsePremultiplyVertexColors;

        Skeleton skeleton;
        Spine.AnimationState state;

        public Skeleton Skeleton
        {
            get { return skeleton; }
        }

        public SkeletonData SkeletonData
        {
            get { return skeleton == null ? null : skeleton.Data; }
        }

        public Spine.AnimationState AnimationState
        {
            get { return state; }
        }

        void Awake()
        {
            Initialize(false);
        }

        public void Initialize(bool overwrite)
        {
            if (state != null && !overwrite)
            {
                return;
            }
            skeleton = new Skeleton(SkeletonDataAsset.DataOf(skeletonDataAsset));
            state = new Spine.AnimationState(new AnimationStateData(skeleton.Data));
            if (!string.IsNullOrEmpty(startingAnimation))
            {
                state.SetAnimation(0, startingAnimation, startingLoop);
            }
        }

        // Plays the animation on track 0 and records it as the starting one
        public void ChangeAnimation(string animationName, bool loop = false, float timeScale = 1f)
        {
            Initialize(false);
            startingAnimation = animationName;
            startingLoop = loop;
            this.timeScale = timeScale;
            state.SetAnimation(0, animationName, loop);
        }

        // Restarts the current animation from its first frame
        public void SetTime()
        {
            TrackEntry entry = state == null ? null : state.GetCurrent(0);
            if (entry != null)
            {
                entry.Time = 0;
                entry.completions = 0;
            }
        }

        // Waits until the current animation on track 0 has played through once, or is replaced
        public IEnumerator WaitForCompletion()
        {
            TrackEntry entry = state == null ? null : state.GetCurrent(0);
            while (entry != null && entry.completions == 0 && state.GetCurrent(0) == entry)
            {
                yield return null;
            }
        }

        void Update()
        {
            if (state == null)
            {
                return;
            }
            float deltaTime = Time.deltaTime * timeScale;
            skeleton.Update(deltaTime);
            state.Update(deltaTime);
        }
    }
}

namespace Spine.Unity.Modules
{
    // Makes region attachments that show a sprite, one atlas region per sprite
    public class SpriteAttachmentLoader
    {
        public static Dictionary<int, AtlasRegion> atlasTable = new Dictionary<int, AtlasRegion>();

        readonly Sprite sprite;
        readonly Shader shader;

        public SpriteAttachmentLoader(Sprite sprite, Shader shader)
        {
            this.sprite = sprite;
            this.shader = shader;
        }

        public RegionAttachment NewRegionAttachment(Skin skin, string name, string path)
        {
            AtlasRegion region;
            if (!atlasTable.TryGetValue(sprite.GetInstanceID(), out region))
            {
                Material material = new Material(shader);
                material.mainTexture = sprite.texture;
                region = new AtlasRegion { name = sprite.name, page = new AtlasPage { name = sprite.texture.name, rendererObject = material } };
                atlasTable[sprite.GetInstanceID()] = region;
            }
            // Spine's loader also sets the attachment's UVs, width, height and offset from the
            // sprite; this stub only links the region.
            RegionAttachment attachment = new RegionAttachment(name);
            attachment.RendererObject = region;
            return attachment;
        }
    }
}
