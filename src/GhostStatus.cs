/*
 * Makes the actor incorporeal, half transparent and immune to ground traps and damage while
 * active; each avoided hit shows a Miss text, and every actor it passes through gets
 * FearActorStatus for FearDuration turns.
 */
using UnityEngine;

public class GhostStatus : PotionStatus
{
   public override bool Incorporeal => true;
   public override bool ShouldIgnoreGroundTraps => true;
   public int FearDuration = 3;

   public override bool ShouldAvoidDamage()
   {
      return true;
   }

   protected override void StartStatusEffect()
   {
      base.StartStatusEffect();
      Actor.Animator.SetAlpha(0.5f);
   }

   protected override void StopStatusEffect(bool playEffects = true)
   {
      // Restores full opacity before the base stop so the actor is not left see-through.
      Actor.Animator.SetAlpha(1f);
      base.StopStatusEffect(playEffects);
   }

   public override void AboutToTakeDamage(int amount, object source, Direction direction = Direction.None, DamageType damageType = DamageType.Normal)
   {
        ScrollingCombatText.Spawn(Actor.ActorOverheadNotificationPosition, "Miss", Singleton<GameInfo>.Instance.DamageNumberScrollDuration, Color.white, DG.Tweening.Ease.OutBack);
    }

   public override void OnPassThroughActor(IGridActor passThroughActor)
   {
      ActorStatusFactory.ApplyStatus<FearActorStatus>(passThroughActor, Actor, StatusDurationType.Turns, FearDuration);
   }
}
