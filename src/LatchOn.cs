/*
 * Latches the actor onto the first actor found in the space ahead and then keeps it on that actor
 * every frame. ExecuteAbility switches the MonsterLove state machine to HeldOn, and the machine
 * then calls the HeldOn_ methods by their names.
 */
using System.Collections;
using System.Linq;
using static Datatypes;
using MonsterLove.StateMachine;
using UnityEngine;

//Current just a place holder
public class LatchOn: Ability
{
    private IGridActor HeldActor;

    private StateMachine<LatchOnState> _StateCtrl;

    protected override void Start()
    {
        base.Start();
        _StateCtrl = StateMachine<LatchOnState>.Initialize(this);
        // None has no state methods, so nothing happens until a hit switches the state.
        _StateCtrl.ChangeState(LatchOnState.None);
    }

    public enum LatchOnState
    {
        None,
        HeldOn,
        Released
    }

    public override void UpdateEffectedTiles()
    {
        if(Actor.DominateSpace == null)
        {
           EffectedTiles = new TileBase[0];
            return;
        }

        // Traces a single space in the facing direction.
        TileHitTraceInfo tileTrace = Actor.DominateSpace.Trace(Actor.FacingDirection, true, 1, true);
        EffectedTiles = tileTrace.HitSpaces;
    }

    protected override IEnumerator ExecuteAbility()
    {
        TileHitTraceInfo tileTrace = Actor.DominateSpace.Trace(Actor.FacingDirection, true, 1, true);
        EffectedTiles = tileTrace.HitSpaces;

        // If no actor is hit, the state stays as it was and nothing is held.
        if (tileTrace.HitActors.Any())
        {
            HeldActor = tileTrace.HitActors[0];
            _StateCtrl.ChangeState(LatchOnState.HeldOn);
        }
        yield break;

    }

    void HeldOn_Enter()
    {
        Actor.LeaveAll();
        Actor.Animator.SetTrigger("Hold");
    }

    void HeldOn_Update()
    {
        // Runs every frame while HeldOn and snaps the actor to the held actor's position.
        Actor.transform.position = HeldActor.transform.position;
    }

    void HeldOn_Exit()
    {

    }
}
