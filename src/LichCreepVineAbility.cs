/*
 * Runs a turn-based attack that picks random floor tiles, marks them for a turn, and then spawns a
 * creep-tumor enemy on each one, pushing and damaging any other actor standing there.
 * InitForPowerLevel has to run before the attack can fire. It selects the matching settings entry,
 * copies its recovery turns and builds the random tile picker. EffectedTiles is the list they all
 * share: UpdateEffectedArea fills it, and the highlight tasks, the gem send-out and
 * ApplyCreepVines read it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;

public class LichCreepVineAbility : LichBossAbility
{    
    /// <summary>
    /// Settings for one power level. InitForPowerLevel uses the first entry whose PowerLevel equals
    /// the requested level.
    /// </summary>
    [Serializable]
    public class CreepVinePowerLevel
    {
        public int PowerLevel;
        public float InitalRadius;
        public int CreepDecay;
        /// <summary>
        /// Passed to the tile picker as the minimum distance from its previous picks, so pods in
        /// one cast are spread apart.
        /// </summary>
        public float MinDistanceBetweenPods = 3;
        /// <summary>
        /// Number of tiles requested per cast, and also the count given to the picker's
        /// constructor.
        /// </summary>
        public int PodsToSpawn = 3;
        /// <summary>
        /// This value and the next three are copied onto every tumor spawned in ApplyCreepVines.
        /// </summary>
        public int TotalDuration = 5;
        public int NumberOfCreeps = 3;
        public float MaxCreepRadius = 2.5f;
        public int RecoveryTurns = 1;
    } 

    public int AttackPower = 1;
    public List<CreepVinePowerLevel> PowerLevels = new List<CreepVinePowerLevel>();
    /// <summary>
    /// Stays null until InitForPowerLevel finds a matching level, and while it is null
    /// CanPerformAbility returns false.
    /// </summary>
    public CreepVinePowerLevel CurrentPowerLevel;
    public NodeParameter<List<IOccupiable>> EffectedTiles = new NodeParameter<List<IOccupiable>>();
    public EnemyTypeData CreepTumorEnemyType;

    public string CreepingVinesAnimationBool = "CreepingVines";


    private TilebaseFilterRandom randomTiles;

    public override bool CanPerformAbility()
    {
        return CurrentPowerLevel != null && base.CanPerformAbility();
    }
    public override void Initialize(BlockBossController boss)
    {
        base.Initialize(boss);        
        
        // Order matters here: the tiles are chosen only after a turn of casting, stay highlighted
        // for one turn, and the highlight is cleared before the vines land.
        Sequence = new Sequencer(new Task[]
        {
            new IfTrue(() => CanPerformAbility())
            {
                TrueTask = new Sequencer(new Task[]
                {
                    new PerformAction(() => ActivateGems()),
                    new PerformAction(() => StartCasting()),
                    new WaitTurns(1),
                    new PerformAction(() => AnimationCtrl.SetBool(CreepingVinesAnimationBool, true)),
                    new PerformAction(() => UpdateEffectedArea()),
                    new PerformAction(() => GemCtrl.SendOutGems(EffectedTiles.Value,ActivatedGemPositionOffset)),
                    new SetTileHighlight(_Boss, true, EffectedTiles),
                    new WaitTurns(1),
                    new SetTileHighlight(_Boss, false, EffectedTiles),
                    new PerformCoroutine(() => ApplyCreepVines(_Boss.FacingDirection)),
                    new PerformAction(() => AnimationCtrl.SetBool(CreepingVinesAnimationBool, false)),
                    new PerformAction(() => ResetGems()),
                    new PerformAction(() => StopCasting()),
                    new PerformAction(() => OnAbilityExecuted()),
                    new WaitTurns(RecoveryTurns)
                })
                {
                    continueOnFail = true
                }
            }
        })
        {
            continueOnFail = false
        };     

    }

    private void UpdateEffectedArea()
    {
       // Requests PodsToSpawn tiles and converts them to IOccupiable, so the highlight and gem
       // tasks can use the same list.
       EffectedTiles.Value = randomTiles.GetNextRandom(CurrentPowerLevel.PodsToSpawn).Cast<IOccupiable>().ToList();
    }

    private IEnumerator ApplyCreepVines(Direction direction)
    {
        // The gem zap finishes before any tumor appears.
        yield return GemCtrl.ZapActivatedGems(GemZapTargetOffset, SpellPrimaryColor, GemZapDuration);
        foreach (IOccupiable EffectedTile in EffectedTiles.Value)
        {
            // The tumor is spawned before anyone is pushed, so the loop below can skip it by
            // reference and move only the other occupants.
            ActorBase spawnedActor = ActorFactory.SpawnActor(CreepTumorEnemyType, EffectedTile);

            // CreepTumorEnemyType must spawn a CreepTumor, or this cast throws.
            CreepTumor creepTumor = (CreepTumor)spawnedActor;
            creepTumor.TotalDuration = CurrentPowerLevel.TotalDuration;
            creepTumor.CreepDecay = CurrentPowerLevel.CreepDecay;
            creepTumor.MaxCreepRadius = CurrentPowerLevel.MaxCreepRadius;
            creepTumor.NumberOfCreeps = CurrentPowerLevel.NumberOfCreeps;


            // Iterates over a snapshot, because pushing actors off the tile changes its occupant
            // collection.
            foreach (IGridActor gridActor in EffectedTile.OccupiedActors.ToList())
            {
                if (gridActor != spawnedActor && gridActor is ActorBase)
                {
                    // Each actor is pushed to the nearest free space first and only then takes
                    // AttackPower damage.
                    yield return ((ActorBase)gridActor).PushToClosestFreeSpace();
                    yield return ((ActorBase)gridActor).ApplyDamage(AttackPower, _Boss.gameObject,Direction.None,DamageType.Normal);
                }
            }
        }
    }

    public override void InitForPowerLevel(int level)
    {
        // If no entry matches, the block below is skipped and the ability stays unavailable.
        CurrentPowerLevel = PowerLevels.FirstOrDefault(e => e.PowerLevel == level);
        if (CurrentPowerLevel != null)
        {
            // The WaitTurns at the end of the sequence holds this same parameter object, so this
            // sets that cast's recovery length.
            RecoveryTurns.Value = CurrentPowerLevel.RecoveryTurns;
            randomTiles = new TilebaseFilterRandom(_Boss.Floor.Tiles, CurrentPowerLevel.PodsToSpawn);
            randomTiles.MinDistanceFromLastPicks = CurrentPowerLevel.MinDistanceBetweenPods;
            // Limits picks to tiles that can be moved into, which gives the spawned tumors
            // somewhere to stand.
            randomTiles.OnlyCanMoveInto = true;
        }
    }
}
