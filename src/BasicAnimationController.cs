/*
 * Shows an actor facing one of four diagonals with one up-facing and one down-facing idle image,
 * mirrored for the west-facing diagonals. Triggers just play the named sprite animation.
 */
using UnityEngine;

public class BasicAnimationController : ActorAnimationController {
  /// <summary>
  /// Looks the component up on every access instead of caching it.
  /// </summary>
  private GridSpriteController spriteCtrl { get { return GetComponent<GridSpriteController>(); } }

  public bool flipSprite = true;
  public string UpRight_Idle_AnimationName = "IdleUp";
  public string DownRight_Idle_AnimationName = "IdleDown";

  public override void SetDirection(Direction direction) {
    base.SetDirection(direction);

    SetFacingDirection(direction);
  }

  public override void SetTrigger(string name, bool allInstances = false) {
    spriteCtrl.PlayAnimation(name);
  }

  public virtual void SetFacingDirection(Direction direction) {
    bool flip = false;
    bool hasAnimator = spriteCtrl.spriteAnimator != null;
    string name = string.Empty;

    switch (direction) {
      case Direction.NorthWest:
        name = UpRight_Idle_AnimationName;
        flip = true;
        break;
      case Direction.NorthEast:
        name = UpRight_Idle_AnimationName;
        break;
      case Direction.SouthEast:
        name = DownRight_Idle_AnimationName;
        break;
      case Direction.SouthWest:
        name = DownRight_Idle_AnimationName;
        flip = true;
        break;
      case Direction.None: return;
    }

    spriteCtrl.FlipSprite(flip);
    // With a sprite animator the name is played as an animation; otherwise it selects a static
    // sprite by name.
    if (hasAnimator) {
      spriteCtrl.PlayAnimation(name);
    } else {
      spriteCtrl.SetSpriteByName(name);
    }
  }
}
