/*
 * Halves incoming damage, tints the actor slime green half a second after start until stop, and
 * knocks back any actor that hits it.
 */
using System.Collections;
using UnityEngine;

public class SlimeSkinStatus : PotionStatus
{
    public int MaxKnockbackDistance = 3;
    public float KnockbackTime = .2f;

    public override float IncommingDamageModifierPercent => .5f;

    public override IEnumerator OnHitByActor(IGridActor enemy, Direction direction)
    {
        SpawnProcedEffect();
        AudioHelper.PlaySfx(Sfx.GooDetonate);
        // Knocks the attacker back opposite the hit's direction as a popup, with
        // MaxKnockbackDistance as the distance and KnockbackTime as the duration.
        yield return enemy.ApplyKnockback(direction.Back(), MaxKnockbackDistance, KnockbackType.Popup, KnockbackTime, 2);
    }

    protected override void StartStatusEffect()
    {
        base.StartStatusEffect();
        StartCoroutine(ApplyEffect());
    }

    protected override void Instance_OnNewTurnEvent(int turnNumber)
    {
        base.Instance_OnNewTurnEvent(turnNumber);
    }
    private IEnumerator ApplyEffect()
    {
        yield return new WaitForSeconds(0.5f);
        Actor.Animator.SetColor(Singleton<GameInfo>.Instance.GameStatsData.SlimeGreen);
    }


    protected override void StopStatusEffect(bool playEffects = true)
    {
        Actor.Animator.ResetColor();
        base.StopStatusEffect(playEffects);
    }
}
