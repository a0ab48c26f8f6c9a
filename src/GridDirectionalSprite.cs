/*
 * Shows a grid sprite facing one of four diagonal directions through the GridSpriteController on
 * the same object.
 */
using UnityEngine;

[RequireComponent(typeof(GridSpriteController))]
public class GridDirectionalSprite : MonoBehaviour
{
    public string NorthWest;
    public string NorthEast;
    public string SouthEast;
    public string SouthWest;

    public bool flipSprite = true;

    public GridSpriteController spriteCtrl;

    private void Awake()
    {
        this.spriteCtrl = GetComponent<GridSpriteController>();
    }

    /// <summary>
    /// When a tk2dSpriteAnimator is present it plays the IdleUp or IdleDown clip; otherwise it sets
    /// the sprite named by the matching field. Both west directions flip horizontally, so
    /// east-facing art is reused as a mirror image. Direction.None leaves the sprite unchanged.
    /// </summary>
    public virtual void SetFacingDirection(Direction direction)
    {
        bool flip = false;

        var hasAnimation = spriteCtrl.spriteAnimator != null;
        string spriteName = string.Empty;
        switch(direction)
        {
            case Direction.NorthWest:
                spriteName = hasAnimation ? "IdleUp" : NorthWest;
                flip = true;
                break;
            case Direction.NorthEast:
                spriteName = hasAnimation ? "IdleUp" : NorthEast;
                break;
            case Direction.SouthEast:
                spriteName = hasAnimation ? "IdleDown" : SouthEast;
                break;
            case Direction.SouthWest:
                spriteName = hasAnimation ? "IdleDown" : SouthWest;
                flip = true;
                break;
            case Direction.None:
                return;
        }

        // The flip is applied before the sprite or clip changes, and it is reset to false for the
        // east directions.
        spriteCtrl.FlipSprite(flip);

        if (hasAnimation)
        {
            spriteCtrl.PlayAnimation(spriteName);
        }
        else
        {
            spriteCtrl.SetSpriteByName(spriteName);
        }
    }
}
