// Stand-in for the Spine runtime (Spine, Spine.Unity): skeletons, animation states and the Unity
// components that hold them keep the values they are given (skin, colour, animation name, loop
// flag, bone override alpha) and draw nothing. Skeleton.SetColor is a member here because a caller
// uses it without importing Spine.Unity. Written from the game's callers.
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        public float R = 1, G = 1, B = 1, A = 1;

        // The name of the skin last set; null for the default skin.
        public string SkinName { get; private set; }

        public void SetSkin(string skinName)
        {
            SkinName = skinName;
        }

        // Nothing is posed or drawn.
        public void SetSlotsToSetupPose()
        {
        }

        public void SetColor(Color color)
        {
            R = color.r;
            G = color.g;
            B = color.b;
            A = color.a;
        }
    }

    public class AnimationState
    {
        // The animation name and loop flag last set on track 0.
        public string AnimationName { get; private set; }
        public bool Loop { get; private set; }

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            if (trackIndex != 0)
                return;
            AnimationName = animationName;
            Loop = loop;
        }
    }

    public class Animation
    {
    }
}

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        public Skeleton skeleton = new Skeleton();

        public Skeleton Skeleton
        {
            get { return skeleton; }
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public bool loop;
        public Spine.AnimationState state = new Spine.AnimationState();

        // Setting it starts the named animation on track 0 with the loop flag.
        public string AnimationName
        {
            get { return state.AnimationName; }
            set { state.SetAnimation(0, value, loop); }
        }
    }

    public class SkeletonAnimator : SkeletonRenderer
    {
    }

    public class SkeletonUtilityBone : MonoBehaviour
    {
        public float overrideAlpha = 1;
    }
}
