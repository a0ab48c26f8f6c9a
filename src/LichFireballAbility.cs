/*
 * Runs a turn-based fireball cast. After a turn of casting it picks a random tile near the player
 * and highlights the tiles within the level's radius for a turn. It then launches a projectile at
 * that tile, set up from the current power level. UpdateFireballTarget fills MainTargetTile and
 * EffectedSpaces, which the highlight tasks and SpawnProjectile then read. InitForPowerLevel
 * selects the settings and rebuilds the whole sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Utilites;

public class LichFireballAbility : LichBossAbility
{
    [Serializable]
    public class FireballPowerLevel
    {
        public int PowerLevel;
        public int AttackPower = 2;
        public float Radius = 1.5f;
        public int Range = 5;
        /// <summary>
        /// Passed to the projectile together with attack power and radius.
        /// </summary>
        public int BurnDuration = 5;
        /// <summary>
        /// Copied into the RecoveryTurns parameter when the projectile spawns, so it sets that
        /// cast's final wait.
        /// </summary>
        public int RecoveryTurns = 1;
    }

    public WarenFireballProjectile ProjectilePrefab;
    public List<FireballPowerLevel> PowerLevels = new List<FireballPowerLevel>();
    
    public NodeParameter<IOccupiable> MainTargetTile = new NodeParameter<IOccupiable>();
    public NodeParameter<List<IOccupiable>> EffectedSpaces = new NodeParameter<List<IOccupiable>>();
    /// <summary>
    /// UpdateFireballTarget and SpawnProjectile read this without a null check, so a matching level
    /// must be selected before the sequence reaches them.
    /// </summary>
    public FireballPowerLevel CurrentPowerLevel;
    
    public Transform SpellGraphicOrigin;
    public string FireballAnimationName = "Fireball";

    public override void Initialize(BlockBossController boss)
    {
        base.Initialize(boss);
        Sequence = new Sequencer(new Task[]
        {
            new IfTrue(() => CanPerformAbility())
            {
                TrueTask = new Sequencer(new Task[]
                {
                    new PerformAction(() => ActivateGems()),
                    new PerformAction(() => StartCasting()),
                    new WaitTurns(1),
                    new PerformAction(() => UpdateFireballTarget()),
                    new PerformAction(() => AnimationCtrl.SetBool(FireballAnimationName, true)),
                    new SetTileHighlight(_Boss, true, EffectedSpaces),
                    new WaitTurns(1),
                    new SetTileHighlight(_Boss, false, EffectedSpaces),
                    new PerformAction(() => AnimationCtrl.SetBool(FireballAnimationName, false)),
                    new PerformCoroutine(SpawnProjectile),
                    new PerformAction(() => ResetGems()),
                    new PerformAction(() => StopCasting()),
                    new PerformAction(() => OnAbilityExecuted()),
                    new WaitTurns(RecoveryTurns)
                })
            }
        })
        {
            continueOnFail = false
        };

    }

    private void UpdateFireballTarget()
    {
        // The centre is picked within Radius of the player's space, and the blast uses the same
        // Radius around that centre. So with a radius of 1.5, the centre lies at most 1.5 from the
        // player.
        var potentialTargets =
            WorldBlackBoard.PlayerSpace.Value.GetTilesInRadius(CurrentPowerLevel.Radius)
                .Select(s => (IOccupiable) s).ToList();

        MainTargetTile.Value = potentialTargets.PickRandom();

        EffectedSpaces.Value = MainTargetTile.Value.GetTilesInRadius(CurrentPowerLevel.Radius).Select(s => (IOccupiable)s).ToList();
    }

    public virtual IEnumerator SpawnProjectile()
    {
        var targetTile = MainTargetTile.Value;
        // If no target was chosen, no projectile is created.
        if (targetTile == null) yield break;
        
        var proj = Instantiate(ProjectilePrefab, SpellGraphicOrigin.position, Quaternion.identity);
        proj.Boss = _Boss;
        proj.BaseAttackPower = CurrentPowerLevel.AttackPower;
        proj.Source = gameObject;
        proj.BaseAttackPower = CurrentPowerLevel.AttackPower;
        proj.Radius = CurrentPowerLevel.Radius;
        proj.BurnDuration = CurrentPowerLevel.BurnDuration;
        proj.PatchesColor = SpellPrimaryColor;
        // Set here, before the final WaitTurns of the sequence reads it.
        RecoveryTurns.Value = CurrentPowerLevel.RecoveryTurns;

        // The coroutine finishes only when the projectile's Init coroutine does.
        yield return proj.Init(targetTile, SpellGraphicOrigin.position);

    }
    
    public override void InitForPowerLevel(int level)
    {
        CurrentPowerLevel = PowerLevels.FirstOrDefault(e => e.PowerLevel == level);
        // Rebuilds Sequence on every level change, replacing the previous one.
        Initialize(_Boss);
    }
    
    
}
