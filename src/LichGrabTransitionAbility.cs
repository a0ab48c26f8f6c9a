/*
 * Runs a phase transition. The boss leaves its positions, holds the player in stasis, charges a
 * teleport spell and sends the player to a random floor from Floors. It then detaches from its own
 * floor. StatsisPlayer chains GrabAndHoldPlayer, ChargeUpSpell and TeleportPlayer. A subclass can
 * override StatsisPlayer and ChargeUpSpell to change the ending and still reuse the grab.
 * _statisSfxInstance is started during the grab and faded out once the teleport finishes.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

using Assets.Scripts.Utilites;

public class LichGrabTransitionAbility : LichBossAbility
{
    [Header("Tractor Beam")] 
    public LichTractorBeam TractorBeam; 
    public float PullDuration = 1.5f;
    public float HoldDuration = 2;
    public string PlayerLandingSpaceTag = "boss.finalphase.player.landing";
    public float HoldPosition_DistanceFromBoss;
    public Vector3 HoldPosition_Offset;
    
    public string GrabAnimationBool = "Grab";
    
    [Header("Portal")] 
    public Vector3 GemStatisGrabOffset;
    public NodeParameter<List<IOccupiable>> EffectedTiles = new NodeParameter<List<IOccupiable>>();
    public List<FloorPairingData> Floors;

    public SoundEffectData CastingSfx;
    public SoundEffectData StatisSfx;
    protected AudioSource _statisSfxInstance;
    
    public override void Initialize(BlockBossController boss)
    {
        base.Initialize(boss);
        Sequence = new Sequencer(new Task[]
            {
                new IfTrue(() =>CanPerformAbility())
                {
                    TrueTask = new Sequencer(new Task[]
                    {
                        new PerformCoroutine(() => LichBoss.MoveAbility.Move(LichBossController.LichPosition.None)),
                        new PerformAction(()=>ResetGems()),
                        new PerformCoroutine(StatsisPlayer),
                        new PerformAction(() => OnAbilityExecuted())
                    })
                    {
                        continueOnFail = true
                    }
                }
            }
        )
        {
            continueOnFail = false
        };
    }

    protected Vector3 GetTractorBeamHoldPosition()
    {
        // The player is held at the landing-tagged space's stand position plus
        // HoldPosition_Offset.
        return _Boss.Floor.GetSpaceByTag(PlayerLandingSpaceTag).StandPosition + HoldPosition_Offset;
    }

    protected virtual IEnumerator StatsisPlayer()
    {
        var player = GameInfo.Player;

        yield return GrabAndHoldPlayer(player);
       
        yield return ChargeUpSpell();

        yield return TeleportPlayer(player);

        AudioHelper.FadeOut(_statisSfxInstance, 0.1f);

    }

    protected IEnumerator GrabAndHoldPlayer(GridPlayerController player)
    {
        AnimationCtrl.SetBool(GrabAnimationBool, true);
        AnimationCtrl.SetBool("GemGrab", true);
        // The stasis effect runs in the background, and the one-second wait lets it play before
        // the sound starts and the player is locked.
        StartCoroutine(GemCtrl.StartStasisGrab(player.transform, 1f, GemStatisGrabOffset));

        yield return new WaitForSeconds(1f);
        
        _statisSfxInstance = AudioHelper.FadeIn(StatisSfx, 0.2f);
        
        GemCtrl.StartCastingAllGems();
        
        // The player loses control before being taken off the grid, so there is no input while
        // being pulled.
        player.Incapacitate();

        var dominatedSpace = player.DominateSpace;
        
        // Taking the player out of every space lets the tween below move them freely over
        // PullDuration seconds.
        player.LeaveAll();

        yield return player.transform.DOMove(GetTractorBeamHoldPosition(), PullDuration).WaitForCompletion();
    }

    protected virtual IEnumerator ChargeUpSpell()
    {
        AudioHelper.PlaySfx(CastingSfx);
        yield return GemCtrl.TeleportSpell();
    }

    protected IEnumerator TeleportPlayer(GridPlayerController player)
    {
        AnimationCtrl.SetBool(GrabAnimationBool, false);
        // A short pause after the grab pose ends. The stasis release and crystal zap then run in
        // the background, and the teleport follows 0.1 s later.
        yield return new WaitForSeconds(.25f);
            
        StartCoroutine(GemCtrl.endStasisGrab());
        StartCoroutine(GemCtrl.CrystalZap(player.transform, GemStatisGrabOffset, .1f));
            
        yield return new WaitForSeconds(.1f);
            
        Singleton<MasterGameStateController>.Instance.TeleportToFloor(Floors.PickRandom());
            
        
            
        // After the teleport request, the gem pose is cleared, the gems stop and are recalled, and
        // the boss detaches from its floor.
        AnimationCtrl.SetBool("GemGrab", false);
        GemCtrl.StopCastingGems();
        GemCtrl.RecallGems();
        _Boss.DetachFromFloor();
    }
}
