/*
 * Base for friendly, impassable objects that the player uses by hitting them. ApplyDamage never
 * lowers health: it always plays the normal hit sound, then calls the subclass's Interact only
 * when Interactable is set and ShouldAvoidDamage rejects neither the direction nor the damage
 * type.
 */
using System.Collections;
using UnityEngine;
using _DataPersistance.Plunge;

public abstract class InteractableActor : ActorBase
{
    public bool Interactable;

    public override bool CanBeTeleported => false;

    public override bool Friendly => true;
    public override bool IgnoreRangedAttacks => true;
    public override bool CanBeAttacked => true;
    public override bool Impassable => true;
    public override bool DisplayImmunityText => false;
    public override bool CanBeKnockedBack => false;

    protected abstract void Interact();

    public override bool IsDieing() => false;

    public override IEnumerator ApplyDamage(int amount, object source, Direction direction = Direction.None,
        DamageType damageType = DamageType.Normal)
    {
        AudioHelper.PlaySfx(Sfx.HitNormal);
        // When Interactable is false, the hit still plays its sound but triggers nothing.
        if (Interactable && !ShouldAvoidDamage(direction, damageType))
        {
            Interact();
        }

        yield break;
    }
}
