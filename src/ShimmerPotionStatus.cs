/*
 * Teleports the actor to a random valid spot when the status starts, unless negative potion
 * effects are ignored, and teleports it again instead of letting it take any damage while the
 * status lasts.
 */
using UnityEngine;
using Assets.Scripts.Utilites;

public class ShimmerPotionStatus : PotionStatus
{
    protected override void StartStatusEffect()
    {
        if (ShouldIgnoreNegativeEffect() == false)
        {
            Teleport();
        }
        base.StartStatusEffect();
    }

    public override bool ShouldAvoidDamage()
    {
        return true;
    }

    public override void AboutToTakeDamage(int amount, object source, Direction direction = Direction.None, DamageType damageType = DamageType.Normal)
    {
        Teleport();
    }

    void Teleport()
    {
        // Does nothing for a dying actor or one without a tile, and also does nothing when no
        // valid spot exists.
        if (Actor.IsDieing() || Actor.DominateSpace == null || !(Actor.DominateSpace is TileBase))
            return;


        var teleportToSpace = ((TileBase)Actor.DominateSpace).GetValidRandomTeleportSpot();
        if (teleportToSpace == null)
            return;

        Actor.StartCoroutine(Actor.TeleportMove(teleportToSpace));
    }
}
