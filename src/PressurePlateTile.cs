/*
 * Runs a pressure plate through a three-state machine. An entering actor presses it: the plate
 * toggles every Trap under the grid with a matching SwitchId, plays a sound and plays the down
 * animation. When the last occupant leaves or dies, the plate goes to released and, after
 * ResetTime, back to deactivated with the up animation. A separate HeldDown path toggles a
 * ToggleSwitch and restores the up sprite once a minimum pressed time has passed. Initialize
 * creates the state machine, so it must run before any actor enters.
 */
using MonsterLove.StateMachine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PressurePlateTile : TileBase
{
    public override bool ShouldRecalculateSlide { get => true; }

    private CellBlockAssetData _CellBlockData;
    private StateMachine<PressurePlateStates> _StateCtrl;

    public string SwitchId;
    private ToggleSwitch m_Switch;

    public SoundEffectData PressedSfx;
    public string PressurePlateUpAnimationName;
    public string PressurePlateDownAnimationName;

    private bool m_HeldDown;

    /// <summary>
    /// Only a change of value acts: true pushes the plate down and false starts the reset. Setting
    /// the same value again does nothing.
    /// </summary>
    public bool HeldDown
    {
        get
        {
            return m_HeldDown;
        }

        set
        {
            if (m_HeldDown == value)
            {
                return;
            }
            m_HeldDown = value;
            if (m_HeldDown)
            {
                PressurePlatePushedDown();
            }
            else
            {
                PressurePlateReset();
            }
        }
    }


    public enum PressurePlateStates
    {
        deactivated,
        pressed,
        released,
    }


    public float ResetTime = .1f; // The amount of time it take to reset start after entering the released state
    public float PressDistance = 0.2f; // The amount of distance the press moves when pressed
    public float PressDuration = 0.1f; // Time it takes to press

    public float minPressedTime = .2f; //minimum time it takes before the reset timer starts
    /// <summary>
    /// This flag is false while WaitMinTimeForReset runs. A reset requested within minPressedTime
    /// of a press therefore polls every 0.1 s before showing the up sprite.
    /// </summary>
    private bool PressurePlateSafeToReset = true;

    public override void Initialize(TileSeedInfo seedInfo)
    {
        base.Initialize(seedInfo);
        _CellBlockData = Singleton<CellBlockAssetFactory>.Instance.GetCurrentCellblockAssets();
        SwitchId = seedInfo.SwitchArguments.SwitchId;
        // MonsterLove binds the state methods of this component by their names. Starting in
        // deactivated plays the up animation.
        _StateCtrl = StateMachine<PressurePlateStates>.Initialize(this);
        _StateCtrl.ChangeState(PressurePlateStates.deactivated);
    }

    /// <summary>
    /// Toggles every Trap component under the grid whose SwitchId equals this plate's. The string
    /// comparison is case sensitive.
    /// </summary>
    private void ToggleSubscribed()
    {
        var subscribers = Cell._Grid.GetComponentsInChildren<Trap>();
        foreach (var subscriber in subscribers)
        {
            if (subscriber.SwitchId.Equals(SwitchId))
            {
                subscriber.ToggleTrap();
            }
        }
    }


    /// <summary>
    /// Subscribing to the actor's death lets the plate release when its last occupant is killed as
    /// well as when it leaves.
    /// </summary>
    protected override void OnActorEnter(IGridActor actor)
    {
        base.OnActorEnter(actor);
        _StateCtrl.ChangeState(PressurePlateStates.pressed);
        actor.OnActorKilled += OnOcupiedActorDying;
    }

    /// <summary>
    /// Unhooks the dying actor and releases the plate only if no occupants remain. A null actor
    /// skips the unhook but still gets the occupancy check.
    /// </summary>
    private void OnOcupiedActorDying(IGridActor actor)
    {
        if (actor != null)
        {
            actor.OnActorKilled -= OnOcupiedActorDying;
        }

        if (!OccupiedActors.Any())
        {
            _StateCtrl.ChangeState(PressurePlateStates.released);
        }
    }

    /// <summary>
    /// The emptiness check follows the base call, so it sees occupancy after the base has handled
    /// the leave.
    /// </summary>
    protected override void OnActorLeave(IGridActor actor)
    {
        base.OnActorLeave(actor);

        if (!OccupiedActors.Any())
        {
            _StateCtrl.ChangeState(PressurePlateStates.released);
        }

        actor.OnActorKilled -= OnOcupiedActorDying;
    }

    /// <summary>
    /// The state machine invokes the _Enter methods by name convention, so renaming them stops them
    /// from running.
    /// </summary>
    private void deactivated_Enter()
    {
        var spriteAnimator = SpriteCtrl.spriteAnimator;
        var clip = spriteAnimator.GetClipByName(PressurePlateUpAnimationName);
        spriteAnimator.Play(clip);
    }

    private void pressed_Enter()
    {
        ToggleSubscribed();
        AudioHelper.PlaySfx(GameInfo.SfxLibrary.TileSwitchToggled);
        var spriteAnimator = SpriteCtrl.spriteAnimator;
        var clip = spriteAnimator.GetClipByName(PressurePlateDownAnimationName);
        spriteAnimator.Play(clip);

    }

    /// <summary>
    /// This enter method is a coroutine. After ResetTime seconds it moves the plate back to
    /// deactivated.
    /// </summary>
    private IEnumerator released_Enter()
    {
        yield return new WaitForSeconds(ResetTime);
        _StateCtrl.ChangeState(PressurePlateStates.deactivated);
    }

    private void PressurePlatePushedDown()
    {
        AudioHelper.PlaySfx(GameInfo.SfxLibrary.TileSwitchToggled);
        m_Switch.Toggle();

        var spriteAnimator = SpriteCtrl.spriteAnimator;
        var clip = spriteAnimator.GetClipByName(PressurePlateDownAnimationName);
        spriteAnimator.Play(clip);
        StartCoroutine(WaitMinTimeForReset());
    }

    private void PressurePlateReset()
    {
        AudioHelper.PlaySfx(GameInfo.SfxLibrary.TileSwitchToggled);
        StartCoroutine(ResetPresurePlate());
    }

    private IEnumerator ResetPresurePlate()
    {
        while (PressurePlateSafeToReset == false)
        {
            yield return new WaitForSeconds(.1f);
        }
        var spriteAnimator = SpriteCtrl.spriteAnimator;
        var clip = spriteAnimator.GetClipByName(PressurePlateUpAnimationName);
        spriteAnimator.Play(clip);
    }



    private IEnumerator WaitMinTimeForReset()
    {

        PressurePlateSafeToReset = false;

        yield return new WaitForSeconds(minPressedTime);

        PressurePlateSafeToReset = true;

    }
}
