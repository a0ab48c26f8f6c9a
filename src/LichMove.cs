/*
 * Teleports the lich boss between its valid positions. The move fires when the base rule allows
 * it, or when hits or damage since the last execution reach a threshold. Initialize builds a
 * picker over positions marked ValidMoveSpace, plus a sequence that chooses a destination, waits a
 * turn, checks again, and then fades out, relocates and fades in. Move is public, and the grab
 * transition calls it directly with a fixed position.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;
using UnityEngine;

public class LichMove : LichBossAbility
{    
    /// <summary>
    /// Either threshold is enough. Three hits of 1 damage trigger a move even though 3 is below 8.
    /// </summary>
    public int MaxDamageBeforeTeleport = 8;
    public int MaxNumberOfHitsBeforeTeleport = 3;
    public float FadeOutTime = 1f;
    public float FadeInTime = 1f;
    public int FadeSteps = 4;
    public string MoveAnimationName = "Move";
    
    public GameObject TeleportEffectSocket;
    public EffectFactory.Effect TeleportEffect;

    public SoundEffectData MoveSfx;
    
    private LichBossController _LichBoss;
    private LichBossController.LichPosition _NextMovePosition;

    private FilteredRandom<LichBossController.LichPositionalData> RandomPositions;
    
    public override void Initialize(BlockBossController boss)
    {
        base.Initialize(boss);
        _LichBoss = (LichBossController)_Boss;
        
        RandomPositions = new FilteredRandom<LichBossController.LichPositionalData>(
            _LichBoss.Positions.Where(s => s.ValidMoveSpace), 3);

        Sequence = new Sequencer(new Task[]
        {
           new IfTrue(() => CanPerformAbility())
           {
               TrueTask = new Sequencer(new Task[]
               {
                   new PerformAction(() => UpdateNextMoveLocation()),
                   new WaitTurns(1),
                   new IfTrue(() =>CanPerformAbility())
                   {
                       TrueTask = new Sequencer(new Task[]
                       {
                           new PerformAction(() => OnAbilityExecuted()),
                           new PerformCoroutine(() => Move(_NextMovePosition))
                       })
                   }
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

    public IEnumerator Move(LichBossController.LichPosition position)
    {
        // The boss cannot be attacked while fading out, and becomes attackable again just before
        // it is relocated and fades in.
        _Boss.Attackable = false;
        yield return FadeOut();
        
        _Boss.Attackable = true;
        _LichBoss.SetBossPosition(position);

        yield return FadeIn();
    }

    public override bool CanPerformAbility()
    {
        return NumberOfTimesAttackSinceLastExecution >= MaxNumberOfHitsBeforeTeleport 
               || DamageTakenSinceLastExecution >= MaxDamageBeforeTeleport || base.CanPerformAbility();
    }

    private void UpdateNextMoveLocation()
    {
        _NextMovePosition = RandomPositions.GetNextRandom().Position;
 
        //while the pick is the current position, pick again
        while (_NextMovePosition == LichBoss.CurrentPosition.Value.Position)
        {
            _NextMovePosition = RandomPositions.GetNextRandom().Position;
        }
    }


    private IEnumerator FadeOut()
    {
        AnimationCtrl.SetBool(MoveAnimationName, true);
        
        
        // The effect is attached to the socket at local zero, so it follows the boss and fizzles
        // over the fade time.
        TeleportEffect.Spawn(TeleportEffectSocket.transform.position).AttachTo(TeleportEffectSocket).SetLocalPosition(Vector3.zero).Fizzle(FadeOutTime);
        
        AudioHelper.PlaySfx(MoveSfx);
        // FadeOut passes false here, while FadeIn relies on the default argument.
        yield return _Boss.Fade(FadeSteps, FadeOutTime, false);
    }

    private IEnumerator FadeIn()
    {
        _Boss.AnimationCtrl.SetBool(MoveAnimationName, false);
        TeleportEffect.Spawn(TeleportEffectSocket.transform.position).AttachTo(TeleportEffectSocket).SetLocalPosition(Vector3.zero).Fizzle(FadeInTime);
        yield return _Boss.Fade(FadeSteps, FadeInTime);
    }
}
