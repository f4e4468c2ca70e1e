// Stand-in for the Spine Unity runtime (Spine.Unity): skeleton components hold an AnimationState; their Update advances it each frame, so Complete comes through the engine loop.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        /// <summary>Length in seconds of every animation.</summary>
        public const float DefaultDuration = 1f;

        internal static Spine.AnimationState NewState()
        {
            return new Spine.AnimationState(name => DefaultDuration);
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public string initialSkinName;
        protected bool valid;

        /// <summary>Builds the skeleton (here nothing is held but that it is built).</summary>
        public virtual void Initialize(bool overwrite)
        {
            valid = true;
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        private Spine.AnimationState animationState;

        public Spine.AnimationState AnimationState { get { Initialize(false); return animationState; } }
        public Spine.AnimationState state => AnimationState;

        public override void Initialize(bool overwrite)
        {
            if (!valid || overwrite)
            {
                base.Initialize(true);
                animationState = SkeletonDataAsset.NewState();
            }
        }

        public void Update() { Update(Time.deltaTime); }
        public void Update(float deltaTime) { animationState?.Update(deltaTime); }
    }

    /// <summary>Mecanim drives this one; it has no AnimationState.</summary>
    public class SkeletonAnimator : SkeletonRenderer
    {
        public void Update() { }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        private bool valid;
        private Spine.AnimationState animationState;

        public Spine.AnimationState AnimationState { get { Initialize(false); return animationState; } }

        public void Initialize(bool overwrite)
        {
            if (!valid || overwrite)
            {
                valid = true;
                animationState = SkeletonDataAsset.NewState();
            }
        }

        public void Update() { Update(Time.deltaTime); }
        public void Update(float deltaTime) { animationState?.Update(deltaTime); }
    }
}
