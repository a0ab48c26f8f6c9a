/*
 * Fires Activate on the idle effect's Animator when applied and Deactivate when stopped. The
 * status removes itself at once when ShouldIgnoreNegativeEffect is true.
 */
using UnityEngine;

public class ArithmaphobiaPotionStatus : PotionStatus
{
    protected Animator _AnimationCtrl;

    protected override void StartStatusEffect()
    {
        // Base start must come first because it creates IdleEffectGo, which holds the Animator.
        base.StartStatusEffect();

        _AnimationCtrl = IdleEffectGo.GetComponentInChildren<Animator>();

        if (ShouldIgnoreNegativeEffect()) { RemoveStatus(); return; }

        _AnimationCtrl.SetTrigger("Activate");
    }

    protected override void StopStatusEffect(bool playEffects = true)
    {
        _AnimationCtrl.SetTrigger("Deactivate");
        base.StopStatusEffect(playEffects);
    }
}
