/*
 * Runs a boss jab attack as a turn-based behavior sequence. It fetches the tiles tagged
 * JabAttackTag and highlights them for one turn as a warning. It then attacks them while the arm
 * graphic briefly snaps to a jab pose. The boss's body spaces are passed to SetOccupied with false
 * before the attack and with true at the end, and the Jab animator bool stays true from the
 * wind-up until after the strike.
 */
using System;
using Assets.Scripts.Utilites;
using UnityEngine;

public class FoundreaJab : BossAbility
{
    public NodeParameter<string> BodyPositionTag = new NodeParameter<string>();

    public Transform JabSocket;
    public Transform ArmIdleSocket;
    public Transform ArmGraphic;

    /// <summary>
    /// Casts the boss given to Initialize, so that boss must be an IronBlockBossController or the
    /// cast throws.
    /// </summary>
    private IronBlockBossController Foundrea => ((IronBlockBossController) _Boss);

    public NodeParameter<string> JabAttackTag = new NodeParameter<string>();

    public String BodyRootTag;
    public String JabRootTag;
    
    /// <summary>
    /// Filled by GetTiles during the sequence and read by the highlight and attack tasks that
    /// follow it.
    /// </summary>
    private NodeParameter<System.Collections.Generic.List<IOccupiable>> _ImpactedSpaces =
        new NodeParameter<System.Collections.Generic.List<IOccupiable>>();

    private string _ReadyJabTrigger = "Jab";

    public override void Initialize(BlockBossController boss)
    {
        base.Initialize(boss);
       
        Sequence = new Sequencer(new Task[]
        {
            
            new IfTrue(() => 
                CanPerformAbility())
            {
                    // The inner sequencer is set to continue past failing steps, while the outer
                    // one is not.
                    TrueTask = new Sequencer(new Task[]
                    {
                        new PerformAction(() => OnAbilityExecuted()),
                        new GetTiles(_ImpactedSpaces, _Boss.Floor, JabAttackTag),
                        new SetOccupied(_Boss, false, true, Foundrea.BodyOccupiedSpaces),
                        new PerformAction(() => boss.AnimationCtrl.SetBool(_ReadyJabTrigger,true)),
                        new SetTileHighlight(_Boss, true, _ImpactedSpaces, DamageType.Normal),
                        new WaitTurns(1),
                        new SetTileHighlight(_Boss, false, _ImpactedSpaces, DamageType.Normal),
                        new AttackTiles(_Boss, _ImpactedSpaces, DamageType.Normal),
                        new PerformAction(() => StartCoroutine(JabPlaceHolderSequence())),
                        new PerformAction(() => boss.AnimationCtrl.SetBool(_ReadyJabTrigger,false)),
                        new SetOccupied(_Boss, true, true, Foundrea.BodyOccupiedSpaces),
                    })
                    {continueOnFail = true}
            }
        }) {continueOnFail = false};
    }

    private System.Collections.IEnumerator JabPlaceHolderSequence()
    {
        // The arm holds the jab pose for 0.4 seconds and then returns to the idle socket. The
        // sequence starts this coroutine without waiting for it, so the bool reset and SetOccupied
        // restore run during the pose.
        UpdateArmPosition(JabSocket);
        yield return new WaitForSeconds(0.4f);
        UpdateArmPosition(ArmIdleSocket);
    }
    
    private void UpdateArmPosition(Transform targetSocket)
    {
        // Position is copied in local space but rotation in world space.
        ArmGraphic.localPosition = targetSocket.localPosition;
        ArmGraphic.rotation = targetSocket.rotation;
    }
    
    private void MoveBodyVisual(string spaceTag)
    {
        // Moves the boss's root transform to the world position of the space that carries the
        // given tag.
        var space = _Boss.Floor.GetSpaceByTag(spaceTag);
        SetMainBodyPosition(space);
    }

    private void SetMainBodyPosition(IOccupiable cell)
    {
        _Boss.transform.position = cell.transform.position;
    }
    
    private Vector3 GetArmPositionOnTiles(System.Collections.Generic.IEnumerable<IOccupiable> tiles)
    {
        IOccupiable extream, cardinalCenter, centerLeft, centerRight;
        // Only the center space is used; the other three outputs are discarded.
        tiles.GetExtreamSpaces(out extream, out cardinalCenter, out centerRight, out centerLeft);
        
        return cardinalCenter.transform.localPosition;// using cardian center for some reason use center left it off a little
    }
}
