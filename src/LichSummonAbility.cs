/*
 * Drives the lich's summon. It waits a turn, starts casting, picks a random squad for the current
 * power level and shuffles its enemies. It then loops once per enemy: it chooses a free tile near
 * the player, sends a gem there, highlights the tile for a turn and summons the enemy through a
 * portal. Actors already on that tile are pushed to the nearest free space and damaged, and shared
 * NodeParameter fields carry the squad list, next enemy, loop count and target tile between the
 * steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;
using UnityEngine;

public class LichSummonAbility : LichBossAbility
{
    public int AttackPower = 1;

    public List<SummonPowerLevel> PowerLevels = new List<SummonPowerLevel>();

    public EffectFactory.Effect PortalEffect;

    private NodeParameter<EnemyTypeData> _NextSummonedEnemy = new NodeParameter<EnemyTypeData>();
    private NodeParameter<int> _EnemySummonCount = new NodeParameter<int>();

    public NodeParameter<List<IOccupiable>> _EffectedTiles = new NodeParameter<List<IOccupiable>>();
    public NodeParameter<List<EnemyTypeData>> EnemiesToSpawn = new NodeParameter<List<EnemyTypeData>>();
    public string SummonAnimationName = "Summon";

    [Serializable]
    public class SummonPowerLevel
    {
        public int PowerLevel;
        public List<EnemySquad> EnemySquads;
        /// <summary>
        /// Created on first access from EnemySquads and then reused, so later edits to EnemySquads
        /// are not seen.
        /// </summary>
        private FilteredRandom<EnemySquad> _RandomSquads;
        public float RadiusAroundPlayerToSummon = 1.5f;
        public int RecoveryTurns = 1;

        public FilteredRandom<EnemySquad> RandomSquads
        {
            get
            {
                if (_RandomSquads == null)
                    _RandomSquads = new FilteredRandom<EnemySquad>(EnemySquads, 2);

                return _RandomSquads;
            }
        }
    }

    private SummonPowerLevel CurrentPowerLevel;

    public override bool CanPerformAbility()
    {
        return CurrentPowerLevel != null &&
              base.CanPerformAbility();
    }

    public override void Initialize(BlockBossController boss)
    {
        base.Initialize(boss);

        // SummonEnemies builds the summon loop once here, while the squad itself is chosen anew on
        // each cast.
        Sequence = new Sequencer(
            new IfTrue(CanPerformAbility)
            {
                TrueTask = new Sequencer(
                    new WaitTurns(1),
                    new PerformAction(StartCasting),
                    SummonEnemies(),
                    new PerformAction(StopCasting),
                    new PerformAction(ResetGems),
                    new PerformAction(OnAbilityExecuted),
                    new WaitTurns(RecoveryTurns)
                    )
                {
                    continueOnFail = true
                }
            })
        {
            continueOnFail = false
        };
    }

    private Task SummonEnemies()
    {
        return
        new Sequencer(
            new PerformAction(
            () =>
            {
                var squad = CurrentPowerLevel.RandomSquads.GetNextRandom();
                EnemiesToSpawn.Value = squad.ToEnemyDataList();
                EnemiesToSpawn.Value.Shuffle();
                // Fixes the loop count before any enemies are removed from the list. A squad of
                // three gives three passes, and each pass takes the front enemy.
                _EnemySummonCount.Value = EnemiesToSpawn.Value.Count;

            }),
            new PerformAction(() => AnimationCtrl.SetBool(SummonAnimationName, true)),
            new Loop(
                _EnemySummonCount,
                new Sequencer(
                    new PerformAction(UpdateSummonParameters),
                    new PerformAction(ActivateGems),
                    new SetTileHighlight(_Boss, true, _EffectedTiles),
                    new WaitTurns(1),
                    new SetTileHighlight(_Boss, false, _EffectedTiles),
                    new PerformCoroutine(PerformSummon)
                )
            ),
            new PerformAction(() => AnimationCtrl.SetBool(SummonAnimationName, false))
        );
    }

    private IEnumerator PerformSummon()
    {
        AudioHelper.PlaySfx(Sfx.SpellInvoke, false);

        yield return GemCtrl.ZapActivatedGems(GemZapTargetOffset, SpellPrimaryColor, GemZapDuration);

        // UpdateSummonLocation stores exactly one tile, so index 0 is the summon target.
        var space = _EffectedTiles.Value[0];

        AudioHelper.PlaySfx(Sfx.EnemyTeleport, false);
        PortalEffect.Spawn(space.StandPosition);

        var spawnedActor = ActorFactory.SpawnActor(_NextSummonedEnemy.Value, space);

        // Gathers the actors on the target tile after the spawn. Every one except the new enemy is
        // pushed off and then hit for AttackPower by the boss.
        var spacesActors = _EffectedTiles.Value.SelectMany(a => a.OccupiedActors).Distinct().ToList();

        foreach (var gridActor in spacesActors)
        {
            if (gridActor != spawnedActor && gridActor is ActorBase)
            {
                yield return ((ActorBase)gridActor).PushToClosestFreeSpace();
                yield return ((ActorBase)gridActor).ApplyDamage(AttackPower, _Boss.gameObject, Direction.None, DamageType.Normal);
            }
        }
    }

    private void UpdateSummonParameters()
    {
        UpdateNextSummonedEnemy();
        UpdateSummonLocation();
    }

    private void UpdateNextSummonedEnemy()
    {
        // Takes and removes the front of the shuffled list, so each pass summons a different
        // entry.
        _NextSummonedEnemy.Value = EnemiesToSpawn.Value[0];
        EnemiesToSpawn.Value.RemoveAt(0);
    }

    private void UpdateSummonLocation()
    {
        // Candidate tiles lie within RadiusAroundPlayerToSummon of the player's space and accept
        // teleports.
        var tiles = WorldBlackBoard.PlayerSpace.Value
            .GetTilesInRadius(CurrentPowerLevel.RadiusAroundPlayerToSummon)
                    .Where(s => s.CanTeleportTo()).Select(s => (IOccupiable)s).ToList();

        _EffectedTiles.Value = new List<IOccupiable>() { tiles.PickRandom() };
    }

    public override void InitForPowerLevel(int level)
    {
        // Only the level and the recovery turns change here; the sequence built in Initialize is
        // kept.
        CurrentPowerLevel = PowerLevels.FirstOrDefault(e => e.PowerLevel == level);

        if (CurrentPowerLevel != null)
        {
            RecoveryTurns.Value = CurrentPowerLevel.RecoveryTurns;
        }
    }

    protected override void ActivateGems()
    {
        base.ActivateGems();
        // Sends the gems to the single target tile chosen for this pass, raised by
        // ActivatedGemPositionOffset.
        GemCtrl.SendOutGems(new List<IOccupiable>() { _EffectedTiles.Value[0] }, ActivatedGemPositionOffset);
    }
}
