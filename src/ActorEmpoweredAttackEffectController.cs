/*
 * Chooses a tier of on-hit effects from how far the actor's attack or knockback power is raised
 * above its base value, and plays that tier when an attack lands. A tier spawns an effect on the
 * attacker and one on each attackable ActorBase in the attacked spaces. It then plays the optional
 * shockwave, slowdown, screen and zoom effects.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class ActorEmpoweredAttackEffectController : MonoBehaviour
{
    public Level[] Levels;

    private ActorBase _Actor;

    private void Start()
    {
        _Actor = GetComponentInParent<ActorBase>();
    }

    public void OnAttack(List<IOccupiable> attackSpaces)
    {
        // Both values are boosts over the actor's base stats, so an unboosted actor yields 0 for
        // each.
        var basePowerLevel = _Actor.AttackPower - _Actor.BaseAttackPower;
        var baseKnockbackLevel = _Actor.KnockbackPower - _Actor.BaseKnockbackPower;

        // The larger boost picks the tier, offset by one: attack power 3 over base 1 gives 2 and
        // knockback 0, so tier index 1.
        var level = Mathf.Max(basePowerLevel, baseKnockbackLevel) - 1;

        // Boosts beyond the last tier reuse the last tier.
        level = Mathf.Min(level, Levels.Length - 1);

        // No boost gives -1, and an empty Levels array clamps to -1, so both cases play nothing.
        if (level < 0)
        {
            return;
        }

        var effectLevel = Levels[level];
        effectLevel.PlayOnHitEffects(_Actor.CenterOfMass, attackSpaces);
    }

    [System.Serializable]
    public class Level
    {
        public SlowDownEffectData SlowdownData;

        public EffectFactory.Effect PlayerEffect;

        public EffectFactory.Effect TargetHitEffect;

        public ZoomEffectData ZoomData;

        public ScreenEffectData ScreenEffectData;

        public ShockwaveData ShockwaveData;

        public void PlayOnHitEffects(Vector3 actorCenter, List<IOccupiable> attackables)
        {
            PlayerEffect.Spawn(actorCenter);

            // Flattens the actors in every attacked space, keeping only those that can be
            // attacked.
            var hitActors = attackables.SelectMany(o => o.OccupiedActors.Where(a => a.CanBeAttacked)).ToList();

            foreach (var actor in hitActors)
            {
                if (actor is ActorBase)
                {
                    var hitActor = (ActorBase)actor;
                    TargetHitEffect.Spawn(hitActor.CenterOfMass);
                }
            }

            if (this.ShockwaveData != null)
            {
                this.ShockwaveData.Play(attackables);
            }

            if (this.SlowdownData != null)
            {
                SlowdownData.Play();
            }

            if (this.ScreenEffectData != null)
            {
                this.ScreenEffectData.Play();
            }

            if (this.ZoomData != null)
            {
                ZoomData.Play();
            }
        }
    }
}
