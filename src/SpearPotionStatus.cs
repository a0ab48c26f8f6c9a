/*
 * Gives the actor a stock of throwable spears shown by a counter attached to it. Each throw costs
 * one spear, spawns a spear projectile above the actor's space and waits for its flight; the
 * status removes itself when the stock runs out, and stopping despawns the counter.
 */
using System.Collections;
using UnityEngine;

public class SpearPotionStatus : PotionStatus
{
    public int Ammo = 5;
    public int Range = 5;

    Vector3 _ThrowOrginOffset = new Vector3(0,4f);
    Vector3 _ThrowHitActorOffset = new Vector3(0, 3f);

    SpearCounterUi _SpearCounterUi;
    GridProjectile _SpawnedProjectile;

    protected override void StartStatusEffect()
    {
        var spawnTheCounter = Metadata.PotionActiveParticleEffect.Spawn(Actor.ActorPosition);
        spawnTheCounter = spawnTheCounter.AttachTo(Actor.gameObject);
        spawnTheCounter = spawnTheCounter.SetLocalPosition(Vector3.zero);

        _SpearCounterUi = spawnTheCounter.GetComponent<SpearCounterUi>();
        // Ammo is scaled once here: 5 spears with a 1.5 multiplier become 7.
        Ammo = (int)(Ammo * PotencyMultiplier);
        _SpearCounterUi.SetSpearCount(Ammo);

        base.StartStatusEffect();

        //spawn the spear count above actor
    }

    protected override void StopStatusEffect(bool playEffects = true)
    {
        _SpearCounterUi.gameObject.Despawn();

        base.StopStatusEffect(playEffects);
    }

    public IEnumerator ThrowPojectile()
    {
        Ammo--;

        _SpearCounterUi.SetSpearCount(Ammo);
        yield return SpawnProjectile(Actor.DominateSpace);

        if (Ammo <= 0)
            RemoveStatus();
    }

    public virtual IEnumerator SpawnProjectile(IOccupiable space)
    {
        if (space == null) yield break;
        var spawnPoint = Singleton<ActorFactory>.Instance.ThrowingSpearPrefab;

        var spawned = Instantiate(spawnPoint, space.transform.position + _ThrowOrginOffset, Quaternion.identity);
        var projectile = spawned.GetComponent<GridProjectile>();

        projectile.Source = gameObject;
        _SpawnedProjectile = projectile;

        // The projectile flies in the actor's facing direction for Range tiles with the actor's
        // base attack power, starting 4 units above the stand position.
        GameInfo.StartChildCoroutine(projectile.Init(space, Actor.FacingDirection, Range,
            Actor.BaseAttackPower, space.StandPosition + _ThrowOrginOffset));

        yield return new WaitWhile(() =>
        {
            // Unity's null check also turns true once the projectile object is destroyed, so the
            // wait ends either way.
            return projectile != null && !projectile.ProjectileTravelCompleted();
        });
    }
}
