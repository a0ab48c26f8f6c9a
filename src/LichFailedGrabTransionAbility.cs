/*
 * Replaces the teleport ending of the inherited grab transition with a backfire that moves the
 * boss into its final phase. The player is grabbed and held while three instability stages shake
 * the screen. Falling rubble destroys the tagged floor tiles, and a large rubble piece stuns the
 * boss. Then the staff crystal flies to a random tile and becomes a new enemy, while the player
 * jumps to the landing space and regains control. StatsisPlayer runs these steps in order, and
 * InstabilityHold runs alongside SpellBackfire. _ChangeSfx carries the current charge sound from
 * InstabilityHold to BigRubbleFall, which fades it out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

using Assets.Scripts.Utilites;

public class LichFailedGrabTransionAbility : LichGrabTransitionAbility
{
    [Header("Floor Reduction")] 
    public string FloorReductionTag = "boss.finalphase.stage.reduction";

    [Header("Spell Shard Backfire")] 
    public EnemyTypeData ShardEnemyData;
    public Transform SpawnAnchor;
    public EffectFactory.Effect Backfire_Shard_DislodgeEffect;
    public EffectFactory.Effect Backfire_Shard_LandingEffect;
    public Vector3 Backfire_Shard_LandingPositionOffset;
    public float Backfire_Shard_JumpHeight;
    public float Backfire_Shard_JumpDuration;
    public Ease Backfire_Shard_JumpEase = Ease.Linear;
    /// <summary>
    /// Distance band, measured from the boss's current root space, in which the crystal may land.
    /// </summary>
    public float Backfire_Shard_MinDistance = 7;
    public float Backfire_Shard_MaxDistance = 13;
    public Vector3 BackFire_Shard_RotateBy;
    public GameObject Backfire_Shard_FlyingPrefab;

    
    [Header("Spell Player Backfire")] 
    public string ShardLandingSpaceTag;
    public float Backfire_Player_JumpHeight;
    public float Backfire_Player_JumpDuration;
    public Ease Backfire_Player_JumpEase = Ease.Linear;
    public float Backfire_Player_MinDistance = 10;
    public float Backfire_Player_MaxDistance = 15;
    
    [Header("Instablity")] 
    public float Instability_TimeBefore = 2;
    /// <summary>
    /// Subtracted from each stage's shake duration so the next stage begins before the last one
    /// ends. For example, a 5 s shake with an overlap of 2 gives a wait of 3 s.
    /// </summary>
    public float Instability_OverlapTime = 2;
    public float Instability_HoldTime = 10;
    public float Instabilty_ScreenShakeStrength = 10;
    /// <summary>
    /// Needs at least three entries, because InstabilityHold indexes stages 0 to 2.
    /// </summary>
    public List<ScreenEffectData> Instablity_Stages;
    
    [Header("Rubble Falling")] 
    public float RubbleFalling_TimeBefore = 2;
    
    /// <summary>
    /// Upper bound of the random delay before each rubble piece falls.
    /// </summary>
    public float FallingRubble_MaxSpawnDeplay = 5;
    public FallingRubble FallingRubblePrefab;
    public BigFallingRubble BigFallingRubblePrefab;

    public AnimationClip CameraAnimation;


    /// <summary>
    /// Holds the charge sound currently playing. Each stage replaces it, and BigRubbleFall fades
    /// out whichever one is left.
    /// </summary>
    private AudioSource _ChangeSfx;
    
    /// <summary>
    /// Kept between calls so the next ShardJump leaves out the space chosen last time.
    /// </summary>
    private IOccupiable _ShardLandingSpace;
    

    protected override IEnumerator StatsisPlayer()
    {
        var player = GameInfo.Player;

        // The camera animation is started without being awaited, so it plays during the grab.
        StartCoroutine(CameraStateController.Instance.PlayAnimatedCameraSquence(CameraAnimation, Vector3.zero, player.transform));

        yield return GrabAndHoldPlayer(player);

        // Returns once Instability_TimeBefore has passed, while the instability stages keep
        // running on their own coroutine.
        yield return ChargeUpSpell();

        yield return SpellBackfire(player);
    }

    private IEnumerator SpellBackfire(GridPlayerController player)
    {
        yield return new WaitForSeconds(RubbleFalling_TimeBefore);

        _Boss.ClearFloor();
        
        // Turns off the boss's regular abilities before the floor breaks.
        DisableAbilities();

        // Waits until every rubble piece has landed.
        yield return BreakTiles();

        yield return BigRubbleFall();

        StartCoroutine(GemCtrl.endStasisGrab());
        
        AudioHelper.FadeOut(_statisSfxInstance, 0.1f); 
        
        yield return new WaitForSeconds(.25f);
            
        LichBoss.SetFinalPhase();
            
        // The crystal's flight is not awaited, so this coroutine ends when the player lands.
        StartCoroutine(ShardJump());
        
        yield return PlayerJump();
    }

    public IEnumerator BigRubbleFall()
    {
        var target = LichBoss.HeadBonkAnchor;
        var rubble = Instantiate(BigFallingRubblePrefab, target.position, Quaternion.identity);
        // Drops onto the boss's HeadBonkAnchor. The charge sound stops only once it lands.
        yield return rubble.PerformFall(target);
        
        AudioHelper.FadeOut(_ChangeSfx, 0.1f);
        
        // The hit effect plays in the background, and 0.25 s later the grab pose ends and the boss
        // is bonked and stunned.
        StartCoroutine(rubble.PeformHit());
        yield return new WaitForSeconds(.25f);
        
        AnimationCtrl.SetBool(GrabAnimationBool, false);
        AnimationCtrl.SetTrigger(LichBoss.GetBonkedAnimationTriggerName, false);
        LichBoss.SetStunned(true);
    }

    protected override IEnumerator ChargeUpSpell()
    {
        GemCtrl.StartSuperAttack();
        yield return new WaitForSeconds(Instability_TimeBefore);

        StartCoroutine(InstabilityHold());
    }

    public IEnumerator InstabilityHold()
    {
        _ChangeSfx = AudioHelper.FadeIn(Sfx.SpellChargeLoop[0]);
        Instablity_Stages[0].Play();
        float waitTime = Mathf.Max(0, Instablity_Stages[0].ScreenShakeDuration - Instability_OverlapTime);
        yield return new WaitForSeconds(waitTime);
        
        AudioHelper.FadeOut(_ChangeSfx, 0.1f);
        _ChangeSfx = AudioHelper.FadeIn(Sfx.SpellChargeLoop[1]);
        Instablity_Stages[1].Play();
        // Unlike the other stages, this wait is at least 1 s. A 2 s shake with an overlap of 2
        // still waits 1 s, not 0.
        waitTime = Mathf.Max(1, Instablity_Stages[1].ScreenShakeDuration - Instability_OverlapTime);
        yield return new WaitForSeconds(waitTime);
        
        AudioHelper.FadeOut(_ChangeSfx, 0.1f);
        // The third stage swaps the looping charge sound for the super-trigger sound.
        _ChangeSfx = AudioHelper.FadeIn(Sfx.SpellSuperTrigger, 0.1f, false);
        Instablity_Stages[2].Play();
        waitTime = Mathf.Max(0, Instablity_Stages[2].ScreenShakeDuration - Instability_OverlapTime);
        yield return new WaitForSeconds(waitTime);
    }

    private IEnumerator BreakTiles()
    {
        // Each SpawnRubble adds its own token and removes it on landing, so an empty list means
        // all rubble is down. With no tagged spaces, the wait ends at once.
        List<object> locks = new List<object>();
        IEnumerable<IOccupiable> reductionSpaces = _Boss.GetSpacesByTag(FloorReductionTag);
        foreach (var space in reductionSpaces)
        {
            // Skips null spaces and any that are not TileBase.
            if (space == null || !(space is TileBase)) continue;
            // StartCoroutine runs SpawnRubble up to its first yield right away, so its token is in
            // the list before the WaitWhile first checks.
            StartCoroutine(SpawnRubble((TileBase) space, locks));
        }
        
        yield return new WaitWhile(() => locks.Any());
    }

    private IEnumerator SpawnRubble(TileBase tile, List<object> locks)
    {
        object lockObj = new object();
        locks.Add(lockObj);
        // Float range, so each piece waits anywhere from 0 to FallingRubble_MaxSpawnDeplay
        // seconds.
        float delay = UnityEngine.Random.Range(0, FallingRubble_MaxSpawnDeplay);
        yield return new WaitForSeconds(delay);
        
        FallingRubble rubble = Instantiate(FallingRubblePrefab);
        yield return rubble.PerformFall(tile);

        locks.Remove(lockObj);
    }

    private void DisableAbilities()
    {
        LichBoss.MoveAbility.AbilityEnabled = false;
        LichBoss.ZapparuAbility.AbilityEnabled = false;
        LichBoss.QuakeAbility.AbilityEnabled = false;
        LichBoss.CreepingVineAbility.AbilityEnabled = false;
    }

    public IEnumerator ShardJump()
    {
        // The start point is read before the gem controller is disabled below.
        Vector3 startPosition = GemCtrl.LichCrystalSocket.position;
        
        Backfire_Shard_DislodgeEffect.Spawn(startPosition);
        
        var landingSpaces = ((LichBossController)_Boss).CurrentPosition.Value.RootSpace
            .GetTilesInRange(Backfire_Shard_MinDistance, Backfire_Shard_MaxDistance)
            .Where(t => t != _ShardLandingSpace)
            .ToList();

        _ShardLandingSpace = landingSpaces.PickRandom();

        DOTween.To(() => LichBoss.StaffBoneOverrde.overrideAlpha, x => LichBoss.StaffBoneOverrde.overrideAlpha = x , 1, .5f);
        LichBoss.GemCtrl.gameObject.SetActive(false);
        // After this, later code that reads LichBoss.GemCtrl gets null.
        LichBoss.GemCtrl = null;
        LichBoss.StaffBoneOverrde.overrideAlpha = 1;
        TractorBeam.StopTractorBeam();

        GameObject shardInstance = Instantiate(Backfire_Shard_FlyingPrefab, startPosition, Quaternion.identity);

        // The spin is relative and lasts as long as the jump, so it ends when the shard lands.
        shardInstance.transform.DORotate(BackFire_Shard_RotateBy, Backfire_Shard_JumpDuration, RotateMode.Fast).SetRelative(true);
        
        yield return shardInstance.transform
            .DOJump(_ShardLandingSpace.StandPosition + Backfire_Shard_LandingPositionOffset,
                Backfire_Shard_JumpHeight, 1, Backfire_Shard_JumpDuration)
            .SetEase(Backfire_Shard_JumpEase).WaitForCompletion();

        Backfire_Shard_LandingEffect.Spawn(shardInstance.transform.position);
        Destroy(shardInstance);
        SpawnCrystalEnemy(_ShardLandingSpace);
    }

    private void SpawnCrystalEnemy(IOccupiable space)
    {
        GameObject enemyInstance = Instantiate(ShardEnemyData.Prefab);
        LichBrokenStaffTipCrystal enemy = enemyInstance.GetComponent<LichBrokenStaffTipCrystal>();
        
        // The crystal is given the boss and registered as FinalPhaseCrystal before Initialize
        // places it on the space.
        enemy.InitAbilitites(LichBoss);
        LichBoss.FinalPhaseCrystal = enemy;
        
        enemy.Initialize(space, ShardEnemyData);
    }

    private IEnumerator PlayerJump()
    {
        // This is the tagged space the hold position is offset from, so the player drops from the
        // hold point onto its stand position.
        var landingSpace = _Boss.Floor.GetSpaceByTag(PlayerLandingSpaceTag);
        var player = GameInfo.Player;
        yield return player.transform.DOJump(landingSpace.StandPosition, Backfire_Player_JumpHeight,1, Backfire_Player_JumpDuration).SetEase(Backfire_Player_JumpEase)
            .WaitForCompletion();
        
        // The player is put back on the grid only after the jump, and control, taken away in
        // GrabAndHoldPlayer, is returned last.
        player.Enter(landingSpace, true);
        player.RegainControl();
    }
}
