/*
 * Adds one step to attack per actor defeated, up to 5 steps, and the same to vulnerability unless
 * negative effects are ignored. Each value is scaled by PotencyMultiplier and truncated, and the
 * enrage visual follows the step.
 */
using UnityEngine;

public class BeserkPotionStatus : PotionStatus
{
    private int _PowerStep = 1;
    private const int MaxPowerStep = 5;

    public override int ModifiedAttack
    {
        get { return (int)(_PowerStep * (1F * PotencyMultiplier)); }
    }

    public override int ModifiedVulneratility
    {
        get { return (int)(ShouldIgnoreNegativeEffect() ? 0F : _PowerStep * (1F * PotencyMultiplier)); ; }
    }

    protected override void StartStatusEffect()
    {
        Player.EnrageVisualCtrl.SetLevel(this, 0);
        Actor.OnActorDefeatedDefeated += OnActorDefeated;
        base.StartStatusEffect();
    }

    /// <summary>
    /// The visual takes the step before the increment. Starting at 1, the first defeat sets level 1
    /// and step 2, and the step stays at 5 once reached.
    /// </summary>
    private void OnActorDefeated(IGridActor defeatedActor)
    {
        Player.EnrageVisualCtrl.SetLevel(this, _PowerStep);
        _PowerStep = Mathf.Clamp(_PowerStep + 1, 0, MaxPowerStep);
    }

    protected override void StopStatusEffect(bool playEffects = true)
    {
        Player.EnrageVisualCtrl.EndEnrage(this);
        Actor.OnActorDefeatedDefeated -= OnActorDefeated;


        base.StopStatusEffect(playEffects);
    }
}
