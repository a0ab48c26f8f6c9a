/*
 * Sets the actor's starting facing direction once on Start when an animation controller is
 * present, then removes this component.
 */
using UnityEngine;

public class StartFacingDirection : MonoBehaviour
{
    public Direction Direction;

    private void Start()
    {
        var actorAnimationController = GetComponent<ActorAnimationController>();
        if (actorAnimationController != null)
        {
            actorAnimationController.SetDirection(this.Direction);
        }

        Destroy(this);
    }
}
