/*
 * Drives the lich's quake attack. After a turn of casting it highlights the tiles within the power
 * level's radius of the lich's current spot and waits a turn. It then drops rocks on chosen empty
 * tiles, damages rocks left on unchosen tiles and rings the player with extra rocks.
 * InitForPowerLevel looks up the power level by number, copies its recovery turns and rebuilds the
 * sequence, and EffectedTiles carries the area between highlighting and SpawnRocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class LichQuakeAbility : LichBossAbility
{

    public List<QuakePowerLevel> PowerLevels = new List<QuakePowerLevel>();

    [Serializable]
    public class QuakePowerLevel
    {
        public int PowerLevel;
        public float Radius = 1.5f;

        public int KnockbackPower = 5;
        public int RecoveryTurns = 1;
        /// <summary>
        /// Number of extra random tiles from the affected area that get rocks on top of the tagged
        /// ones.
        /// </summary>
        public int SpawnedRockCount;
        public float PlayerSurroundRadius = 1.5f;
        /// <summary>
        /// One entry per lich position; the matching entry's tag selects the floor tiles marked for
        /// rocks from that position.
        /// </summary>
        public List<RockSpawningPosition> RockSpawningPositions;

        [Serializable]
        public class RockSpawningPosition
        {
            public LichBossController.LichPosition Position;
            public string TagName;

            public IOccupiable[] EffectedTiles(FloorInfo floor)
            {
                return floor.GetSpacesWithTag(TagName);
            }
        }

        public IOccupiable[] EffectedTiles(LichBossController lichBoss)
        {
            // Matches the boss's current position against the entries and returns the floor spaces
            // tagged with that entry's tag name.
            var positions = RockSpawningPositions.FirstOrDefault(s => s.Position == lichBoss.CurrentPosition.Value.Position);

            return lichBoss.Floor.GetSpacesWithTag(positions.TagName);
        }
    }

    public NodeParameter<List<IOccupiable>> EffectedTiles = new NodeParameter<List<IOccupiable>>();

    public float ShockwaveDuration = 0.4f;
    public float ShockwaveStrength = 3f;
    public int ShockwaveRadius = 10;

    public string QuakeAnimationBool = "Quake";
    public QuakePowerLevel CurrentPowerLevel;

    public override bool CanPerformAbility()
    {
        // The quake needs a loaded power level and is never used while the lich stands at the
        // centre position.
        return CurrentPowerLevel != null &&
               base.CanPerformAbility() &&
               LichBoss.CurrentPosition.Value.Position != LichBossController.LichPosition.Center;
    }

    public EnemyTypeData SpawnedRockPrefabActorData;

    public override void Initialize(BlockBossController boss)
    {
        base.Initialize(boss);

        // Rebuilt by each InitForPowerLevel call. The tiles stay highlighted for one full turn
        // before the rocks fall, and the recovery wait comes after OnAbilityExecuted.
        Sequence = new Sequencer(
            new IfTrue(CanPerformAbility)
            {
                TrueTask = new Sequencer(
                    new PerformAction(ActivateGems),
                    new PerformAction(StartCasting),
                    new WaitTurns(1),
                    new PerformAction(() => AnimationCtrl.SetBool(QuakeAnimationBool, true)),
                    new PerformAction(UpdateEffectedArea),
                    new SetTileHighlight(_Boss, true, EffectedTiles),
                    new WaitTurns(1),
                    new SetTileHighlight(_Boss, false, EffectedTiles),
                    new PerformCoroutine(() => SpawnRocks(_Boss.FacingDirection)),
                    new PerformAction(() => AnimationCtrl.SetBool(QuakeAnimationBool, false)),
                    new PerformAction(ResetGems),
                    new PerformAction(StopCasting),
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

    private void UpdateEffectedArea()
    {
        var space = ((LichBossController)_Boss).CurrentPosition.Value.RootSpace;
        // Recomputed on each cast from the lich's root space, so a move between casts shifts the
        // area.
        this.EffectedTiles.Value = space.GetTilesInRadius(CurrentPowerLevel.Radius).Select(s => (IOccupiable)s).ToList();
    }

    /// <summary>
    /// Spawns MoltenCasing rocks. 
    /// In tiles within a certain radius of the player, an additional rock spawn will be spawned to force the player to move away.
    /// </summary>
    /// <param name="direction">Direction away from the lich</param>
    private IEnumerator SpawnRocks(Direction direction)
    {
        var tilesToSpawnRocks = CurrentPowerLevel.EffectedTiles(LichBoss).ToList();

        // Candidates are the tagged tiles plus random picks: 3 tagged tiles and a SpawnedRockCount
        // of 4 give up to 7 entries. Only entries that are also inside EffectedTiles are reached
        // by the loop below.
        tilesToSpawnRocks.AddRange(EffectedTiles.Value.PickRandom(CurrentPowerLevel.SpawnedRockCount));

        var effectedSpaces = new List<IOccupiable>();

        // Entrance for spawned rocks: they tween down from 50 units above over 0.2 seconds and
        // play the tile breaking sound on landing.
        var fallingEntrance =
            new Action<Transform>(
                t =>
                    {
                        t.DOLocalMoveY(50f, .2f)
                            .From()
                            .OnComplete(() => { AudioHelper.PlaySfx(Sfx.Tile_Breaking); });
                    });

        foreach (var space in EffectedTiles.Value)
        {
            var spaceActors = space.OccupiedActors;
            bool tileHasRock = tilesToSpawnRocks.Contains(space);

            // An existing rock on a tile not chosen this cast takes one point of damage. A chosen
            // tile only gets a new rock if no actor stands on it.
            if (!tileHasRock && spaceActors.Any(a => a is MoltenCasing))
            {
                yield return ((IAttackable)space).ApplyDamage(1, direction, Direction.None, DamageType.Normal);
            }
            else if (!spaceActors.Any() && tileHasRock)
            {
                (ActorFactory.SpawnActor(SpawnedRockPrefabActorData, space, true, true, fallingEntrance) as MoltenCasing).Boss = _Boss;
                effectedSpaces.AddIfUnique(space);
            }

            // The rockfall effect plays on every tile in the area, whatever happened to that tile.
            Singleton<EffectFactory>.Instance.Rockfall.Spawn(space.StandPosition);
        }


        var spaceWithPlayer = EffectedTiles.Value.FirstOrDefault(s => s.OccupiedActors.Any(a => a is GridPlayerController));

        if (spaceWithPlayer != null)
        {
            // Tiles around the first space holding the player that can be moved into get rocks
            // when empty. All of them join the shockwave set, whether or not a rock landed.
            foreach (
                var tile in
                    spaceWithPlayer.GetTilesInRadius(CurrentPowerLevel.PlayerSurroundRadius)
                        .Where(s => s.CanMoveInto(Direction.None, true, false))
                        .Select(s => (IOccupiable)s)
                        .ToList())
            {
                if (!tile.OccupiedActors.Any())
                {
                    (ActorFactory.SpawnActor(SpawnedRockPrefabActorData, tile, true, true, fallingEntrance) as MoltenCasing).Boss = _Boss;
                }

                effectedSpaces.AddIfUnique(tile);
            }
        }

        // AddIfUnique keeps each tile once, so a tile that was both chosen and near the player is
        // shaken only once.
        TileEffectFactory.CreateShockwave(_Boss.Floor, effectedSpaces.ToArray(), ShockwaveRadius, ShockwaveStrength, ShockwaveDuration);
    }

    public override void InitForPowerLevel(int level)
    {
        CurrentPowerLevel = PowerLevels.FirstOrDefault(e => e.PowerLevel == level);
        if (CurrentPowerLevel != null)
        {
            RecoveryTurns.Value = CurrentPowerLevel.RecoveryTurns;
        }

        // Rebuilds the sequence after the level and recovery turns change.
        Initialize(_Boss);
    }
}
