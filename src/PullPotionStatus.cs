/*
 * Knocks every enemy on the current floor toward the actor when the status starts, or away from it
 * if the player ignores negative potion effects. Knockbacks run one after another in a coroutine
 * started on GameInfo, and the activation visuals swap to a radial push or pull effect to match.
 */
using System.Collections;
using UnityEngine;
using Assets.Scripts.Utilites;

public class PullPotionStatus : PotionStatus
{
    int _BaseKnockbackPower = 1;
    /// <summary>
    /// Truncates the scaled power: a 1.5 multiplier gives 1, 2 gives 2, and under 1 gives 0.
    /// </summary>
    public int KnockbackPower => (int)(_BaseKnockbackPower * PotencyMultiplier);

    protected override void StartStatusEffect()
    {
        base.StartStatusEffect();
        GameInfo.StartChildCoroutine(PerformKnockbacks());
    }

    protected override void PlayActivationEffect()
    {
        var spawnPoint = Metadata.OnUsePlacedAtCenterOfMass ? Actor.CenterOfMass : Actor.ActorPosition;

        var effect = ShouldIgnoreNegativeEffect() ? Singleton<EffectFactory>.Instance.Radial_Push: Singleton<EffectFactory>.Instance.Radial_Pull;
        var activationEffect = effect.Spawn(spawnPoint);
        
        if (Metadata.OverrideColor)
        {
            activationEffect.SetColor(Metadata.Tint);
        }

        if (Metadata.PlayGenericCategoryEffect_OnApplication)
        {
            var genericEffect = GetGenericOnApplicationEffect(Metadata.Category).Spawn(spawnPoint);
            genericEffect.AttachTo(gameObject);
        }

        if (Metadata.ShowPotionCloud)
        {

            var potionCloud = Singleton<EffectFactory>.Instance.PotionCloud_OnApplication.Spawn(Actor.ActorPosition);
            var cloudColor = Metadata.UseCategoryCloudColor ? GetPrimaryColor(Metadata.Category) : Metadata.CloudOverrideColor;
            potionCloud.SetColor(cloudColor);
        }
    }

    private IEnumerator PerformKnockbacks()
    {
        var activatedSpace = Actor.DominateSpace;
        if (activatedSpace == null) yield break;

        var enemies = Singleton<FloorController>.Instance.CurrentFloor.Enemies;
        foreach (var enemy in enemies)
        {
            var enemyOccupiedSpace = enemy.DominateSpace;
            if (enemyOccupiedSpace == null)
                continue;

            var pathToEnemy = Singleton<AStarNavigationV2>.Instance
               .GetShortestPath((TileBase)enemyOccupiedSpace, (TileBase)activatedSpace, true, enemy);

            // A path needs at least two entries so that index Count - 2 exists; enemies with no
            // path are left alone.
            if (pathToEnemy != null && pathToEnemy.Count > 1)
            {
                var secondTileFromPlayer = pathToEnemy[pathToEnemy.Count - 2];
                // The direction points from the enemy's space to the second-to-last path entry;
                // reversing it with Back turns the pull into a push.
                var knockbackDirection = enemyOccupiedSpace.GetDirectionTowards(secondTileFromPlayer);
                if (ShouldIgnoreNegativeEffect()) knockbackDirection = knockbackDirection.Back();
                // Each knockback is awaited before the next enemy is handled.
                yield return enemy.ApplyKnockback(knockbackDirection, KnockbackPower, KnockbackType.Popup, 0.1f, 0);
            }
        }
    }
}
