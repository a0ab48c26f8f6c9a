/*
 * Boss ability that summons a random squad around the player. It is refused when the floor already
 * holds MaxAllowedEnemies enemies. Otherwise it waits a turn, draws a squad and shuffles its
 * enemies, then loops once per enemy: it picks one open tile near the player, highlights it for a
 * turn, spawns the enemy there, and pushes out and damages any other actor on that tile.
 * NodeParameters carry the queue, the count and the tile between tasks built once in Initialize.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Utilites;
using System.Linq;
using MonsterLove.StateMachine;

public class WardenSummon : BossAbility
{
    public List<EnemySquad> EnemySquads;

    public int AttackPower = 1;
    public float RadiusAroundPlayerToSummon = 1.5f;
    public int MaxAllowedEnemies = 3;

    string _WandAnimationBoolName = "Wand";

    NodeParameter<EnemyTypeData> _NextSummonedEnemy = new NodeParameter<EnemyTypeData>();
    NodeParameter<int> _EnemySummonCount = new NodeParameter<int>();

    AudioSource _CastingSfx;

    FilteredRandom<EnemySquad> _RandomSquads;

    public EffectFactory.Effect PortalEffect;

    public NodeParameter<List<IOccupiable>> _EffectedTiles = new NodeParameter<List<IOccupiable>>();
    public NodeParameter<List<EnemyTypeData>> EnemiesToSpawn = new NodeParameter<List<EnemyTypeData>>();

    public override bool CanPerformAbility()
    {
        return base.CanPerformAbility() && !MaxEnemiesReached();
    }

    bool MaxEnemiesReached()
    {
        // Counts every enemy on the floor, not only summoned ones; with the default of 3, a floor
        // already holding 3 enemies blocks the summon.
        return _Boss.Floor.Enemies.Count >= MaxAllowedEnemies;
    }

    public override void Initialize(BlockBossController boss)
    {
        base.Initialize(boss);
        _RandomSquads = new FilteredRandom<EnemySquad>(EnemySquads, 2);

        Sequence = new Sequencer(
            new IfTrue(CanPerformAbility)
            {
                TrueTask = new Sequencer(
                // Summon prep time
                new WaitTurns(1),
                // Summon enemies
                new PerformAction(() => OnAbilityExecuted()),
                SummonEnemies(),
                // Cooldown Time
                new WaitTurns(RecoveryTurns))
                { continueOnFail = true }
            })
        { continueOnFail = false };
    }

    Task SummonEnemies()
    {
        return new Sequencer(
        // Find out which squad we're summoning
               new PerformAction(() =>
               {
                   var squad = _RandomSquads.GetNextRandom();
                   EnemiesToSpawn.Value = squad.ToEnemyDataList();
                   EnemiesToSpawn.Value.Shuffle();
                   // The loop count is set from the shuffled queue before Loop reads it. A squad
                   // of 3 therefore runs the inner sequence 3 times, and each pass takes one enemy
                   // off the front.
                   _EnemySummonCount.Value = EnemiesToSpawn.Value.Count;
               }),
               new Loop(_EnemySummonCount,
               new Sequencer(
                   new PerformAction(() => UpdateSummonParameters()),
                   new PerformAction(() => StartReadyVisuals()),
                   new SetTileHighlight(_Boss, true, _EffectedTiles),
                   new WaitTurns(1),
                   new PerformAction(() => StartExecutionVisuals()),
                   new SetTileHighlight(_Boss, false, _EffectedTiles),
                   new PerformCoroutine(() => PerformSummon())
               )));
    }

    private void StartReadyVisuals()
    {
        _CastingSfx = AudioHelper.PlaySfx(Sfx.SpellHum, true);
        _Boss.AnimationCtrl.SetBool(_WandAnimationBoolName, true);
    }

    private void StartExecutionVisuals()
    {
        AudioHelper.FadeOut(_CastingSfx, 0.1f, true);
        _Boss.AnimationCtrl.SetBool(_WandAnimationBoolName, false);
    }

    private void UpdateSummonParameters()
    {
        UpdateNextSummonedEnemy();
        UpdateSummonLocation();
    }

    private void UpdateNextSummonedEnemy()
    {
        // Takes the front entry and removes it, so the queue shrinks by one per pass and stays in
        // step with the loop count set above.
        _NextSummonedEnemy.Value = EnemiesToSpawn.Value[0];
        EnemiesToSpawn.Value.RemoveAt(0);
    }

    private void UpdateSummonLocation()
    {
        // Candidates are tiles within RadiusAroundPlayerToSummon of the player that the boss does
        // not cover. Other actors may still stand there; PerformSummon handles this by pushing
        // them away.
        var closestOpenSpaces = WorldBlackBoard.PlayerSpace.Value.GetTilesInRadius(RadiusAroundPlayerToSummon).Select(s => s as IOccupiable).Where(space => !_Boss.OccupiedSpaces.Contains(space)).ToList();
        _EffectedTiles.Value = new List<IOccupiable>() { closestOpenSpaces.PickRandom() };
    }

    IEnumerator PerformSummon()
    {
        var spawnLoc = _EffectedTiles.Value[0];

        AudioHelper.PlaySfx(Sfx.EnemyTeleport);
        PortalEffect.Spawn(spawnLoc.StandPosition);
        // The enemy is spawned on the tile first, so the occupant list below includes it and has
        // to skip it.
        var enemy = ActorFactory.SpawnActor(_NextSummonedEnemy.Value, spawnLoc);

        // Push enemies to free space
        var foundSpaces =
        _EffectedTiles.Value.
        SelectMany(a =>
        {
            return a.OccupiedActors;
        })
        .Distinct()
        .ToList();

        foreach (var target in foundSpaces)
        {
            // skip the actor we summoned.
            if (target == enemy)
                continue;

            // Each displaced ActorBase is pushed to the nearest free space and then takes
            // AttackPower damage from the boss, one actor after another.
            if (target is ActorBase)
            {
                yield return ((ActorBase)target).PushToClosestFreeSpace();
                yield return ((ActorBase)target).ApplyDamage(AttackPower, _Boss.gameObject, Direction.None, DamageType.Normal);
            }
        }
    }

    protected override void OnDestroy()
    {
        AudioHelper.FadeOut(_CastingSfx, 0.1f, true);
        base.OnDestroy();
    }
}
