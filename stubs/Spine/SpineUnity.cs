// Stand-in for the Spine Unity runtime (Spine.Unity): skeleton components hold skin and AnimationState; their Update advances it each frame, so Complete comes through the engine loop.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        /// <summary>Length in seconds of named animations (set by the host where known); others last DefaultDuration.</summary>
        public Dictionary<string, float> animationDurations = new Dictionary<string, float>();
        public const float DefaultDuration = 1f;

        internal static Spine.AnimationState NewState(System.Func<SkeletonDataAsset> data)
        {
            return new Spine.AnimationState(name => data() != null && data().animationDurations.TryGetValue(name, out float t) ? t : DefaultDuration);
        }

        internal static Skeleton NewSkeleton(string skinName)
        {
            Skeleton skeleton = new Skeleton();
            skeleton.SetSkin(skinName);
            return skeleton;
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        protected Skeleton skeleton;

        /// <summary>Builds the skeleton with initialSkinName; overwrite rebuilds an existing one.</summary>
        public virtual void Initialize(bool overwrite)
        {
            if (skeleton == null || overwrite)
            {
                skeleton = SkeletonDataAsset.NewSkeleton(initialSkinName);
            }
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        private Spine.AnimationState animationState;

        public Spine.AnimationState AnimationState { get { Initialize(false); return animationState; } }
        public Spine.AnimationState state => AnimationState;

        public override void Initialize(bool overwrite)
        {
            if (skeleton == null || overwrite)
            {
                base.Initialize(true);
                animationState = SkeletonDataAsset.NewState(() => skeletonDataAsset);
            }
        }

        public void Update() { Update(Time.deltaTime); }
        public void Update(float deltaTime) { animationState?.Update(deltaTime); }
    }

    /// <summary>Mecanim drives this one; it only holds the skeleton and skin.</summary>
    public class SkeletonAnimator : SkeletonRenderer
    {
        public void Update() { }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        private Skeleton skeleton;
        private Spine.AnimationState animationState;

        public Spine.AnimationState AnimationState { get { Initialize(false); return animationState; } }

        public void Initialize(bool overwrite)
        {
            if (skeleton == null || overwrite)
            {
                skeleton = SkeletonDataAsset.NewSkeleton(initialSkinName);
                animationState = SkeletonDataAsset.NewState(() => skeletonDataAsset);
            }
        }

        public void Update() { Update(Time.deltaTime); }
        public void Update(float deltaTime) { animationState?.Update(deltaTime); }
    }
}
