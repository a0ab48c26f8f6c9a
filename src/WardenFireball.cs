/*
 * Boss ability that, when allowed, marks the player's tile and every tile within Radius of it. It
 * then waits one turn with a casting hum and the wand animation, launches a projectile at the tile
 * chosen when the cast began, and waits RecoveryTurns. Target and area are held in NodeParameters,
 * so the highlight tasks built once in Initialize read the values set at run time.
 */
using UnityEngine;
using Assets.Scripts.Utilites;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MonsterLove.StateMachine;
using Assets.Scripts.Actors.Projctiles;

public class WardenFireball : BossAbility
{
    public Transform SpawnAchor;
    public GameObject ProjectilePrefab;
    public int AttackPower = 2;
    public float Radius = 1.5f;
    public int Range = 5;
    public NodeParameter<IOccupiable> MainTargetTIle = new NodeParameter<IOccupiable>();
    public NodeParameter<List<IOccupiable>> EffectedSpaces = new NodeParameter<List<IOccupiable>>();

    string _WandAnimationBoolName = "Wand";

    AudioSource _CastingSfx;

    public override void Initialize(BlockBossController boss)
    {
        base.Initialize(boss);

        Sequence = new Sequencer(
             new IfTrue(CanPerformAbility)
             {
                 TrueTask = new Sequencer(
                // Indicate area and execute
                new PerformAction(() => OnAbilityExecuted()),
                new PerformAction(() => StartReadyVisuals()),
                new PerformAction(() => UpdateFireballTarget()),
                new SetTileHighlight(_Boss, true, EffectedSpaces),
                new WaitTurns(1),
                new PerformAction(() => StartExecutionVisuals()),
                new SetTileHighlight(_Boss, false, EffectedSpaces),
                new PerformCoroutine(SpawnProjectile),
                // Cool down
                new WaitTurns(RecoveryTurns))
                 { continueOnFail = true }
             })
        { continueOnFail = false };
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

    private void UpdateFireballTarget()
    {
        // The target is locked to the player's space when the cast starts, so a player who moves
        // during the warning turn is not followed.
        MainTargetTIle.Value = WorldBlackBoard.PlayerSpace.Value;
        EffectedSpaces.Value = MainTargetTIle.Value.GetTilesInRadius(Radius).Select(s=> s as IOccupiable).ToList();
    }

    public virtual IEnumerator SpawnProjectile()
    {
        var spawnLocation = SpawnAchor;
        var target = MainTargetTIle.Value;

        // With no target there is no projectile and no sound, and the coroutine ends at once.
        if (target == null)
            yield break;

        AudioHelper.PlaySfx(Sfx.FireballCast);
        // The projectile gets the boss, power, source and radius before Init. This coroutine
        // yields on Init's routine, so the sequence moves on to recovery only after it completes.
        var obj = Instantiate(ProjectilePrefab, spawnLocation.position, Quaternion.identity);
        var projectile = obj.GetComponent<Projectile>();
        projectile.Boss = _Boss;
        projectile.BaseAttackPower = AttackPower;
        projectile.Source = gameObject;
        projectile.Radius = Radius;
        yield return projectile.Init(target, spawnLocation.position);
    }

    protected override void OnDestroy()
    {
        // Fades out any hum still playing if the ability is destroyed mid-cast.
        AudioHelper.FadeOut(_CastingSfx, 0.1f, true);
        base.OnDestroy();
    }
}
