/*
 * Drives a Spine SkeletonAnimation on the same GameObject for grid views. Awake clears the current
 * animation and turns looping on, and UseAnimation switches to the named animation.
 */
using Spine.Unity;
using UnityEngine;

public class GridSpineController : MonoBehaviour
{
    public MeshRenderer sprite;
    public SkeletonAnimation skeletonAnimation;

    private void Awake()
    {
        skeletonAnimation = this.gameObject.GetComponent<SkeletonAnimation>();
        sprite = this.skeletonAnimation.GetComponent<MeshRenderer>();

        this.skeletonAnimation.loop = true;
        this.skeletonAnimation.AnimationName = "";
    }

    public void SetSpriteDrawOrder(int value)
    {
        value = 0;
        sprite.sortingOrder = value;
    }

    public int GetDrawOrder()
    {
        return sprite.sortingOrder;
    }

    public void UseAnimation(string name)
    {
        if (skeletonAnimation != null)
        {
            skeletonAnimation.AnimationName = name;
            if(name is null)
            {
                return;
            }
            // A null name only clears AnimationName; any other name restarts on track 0 with
            // looping off.
            skeletonAnimation.state.SetAnimation(0, name, false);
        }
    }
}
