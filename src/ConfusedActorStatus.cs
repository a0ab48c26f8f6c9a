/*
 * Shows a confusion idle effect, and is removed at once for actors that avoid poison damage. A
 * GridActorController loses it at the first turn end; other actors follow the normal duration.
 */
using UnityEngine;

public class ConfusedActorStatus : ActorStatus
{
    public GameObject CharacterStatusParticle;

    public override void Start()
    {
        if (Actor.ShouldAvoidDamage(Direction.None, DamageType.Poison))
        {
            RemoveStatus();
            return;
        }

        base.Start();
    }
    protected override EffectFactory.Effect GetIdleStatusEffect()
    {
        return Singleton<EffectFactory>.Instance.Status_Confusion;
    }

    protected override void Instance_OnTurnEndEvent(int turnNumber)
    {
        base.Instance_OnTurnEndEvent(turnNumber);
        if (Actor is GridActorController)
        {
            RemoveStatus();
        }
    }
    /// <summary>
    /// Destroys the optional particle object as well as running the base cleanup.
    /// </summary>
    public override void OnDestroy()
    {
        if (CharacterStatusParticle != null)
            Destroy(CharacterStatusParticle);
        base.OnDestroy();
    }
}
