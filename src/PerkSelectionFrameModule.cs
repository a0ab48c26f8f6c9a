/*
 * Perk selection frame driven by a MonsterLove state machine: Start sets it Inactive, activation
 * picks NoAvailablePerkSlots when collected perks are full or AvailablePerkSlots otherwise, and
 * deactivation returns to Inactive. Items report the highlighted perk through OnPerkSelected;
 * confirmation input ends selection with it, Cancel ends it with null.
 */
using UnityEngine;
using MonsterLove.StateMachine;

public class PerkSelectionFrameModule : Module
{
    enum States { Inactive, NoAvailablePerkSlots, AvailablePerkSlots }

    public PerkSelectionNavigationModule Navigation;
    private Animator _Animator;
    private StateMachine<States> _StateCtrl;

    public PerkData SelectedPerk;

    /// <summary>
    /// Animator bool set true only while no perk slot is free.
    /// </summary>
    private string _TooManyPerksBoolParam = "TooManyPerks";

    private void Start()
    {
        _Animator = GetComponent<Animator>();
        // Initialize binds states to methods named State_Enter and State_Update by convention; an
        // Update method runs each frame while its state is current.
        _StateCtrl = StateMachine<States>.Initialize(this);
        _StateCtrl.ChangeState(States.Inactive);
    }

    protected override void OnActivated()
    {
        base.OnActivated();
        AudioHelper.PlaySfx(Sfx.UiOpenMenu);
        
        if (PerkStore.Instance.IsFullOnCollectedPerks())
            _StateCtrl.ChangeState(States.NoAvailablePerkSlots);
        else
            _StateCtrl.ChangeState(States.AvailablePerkSlots);
    }

    public void ConfirmSelection()
    {
        AudioHelper.PlaySfx(Sfx.UiAccept);
        MasterGameStateController.Instance.StopPerkSelection(SelectedPerk);
    }

    public void CancelSelection()
    {
        AudioHelper.PlaySfx(Sfx.UiBack);
        MasterGameStateController.Instance.StopPerkSelection(null);
    }

    protected override void OnDeactivated()
    {
        AudioHelper.PlaySfx(Sfx.UiOpenMenu);
        _StateCtrl.ChangeState(States.Inactive);
        base.OnDeactivated();
    }

    public void OnPerkSelected(PerkData perk)
    {
        SelectedPerk = perk;
    }

    public void OnInputKeyInvoked(InputKeyEntryData inputKey)
    {
        var invokedKey = inputKey.InputKey;

        switch (invokedKey)
        {
            case InputController.InputKeyType.Cancel:
                CancelSelection();
                break;
            default:
                return; 
        }
    }
    
    /// <summary>
    /// With no free slot the navigation cannot select and confirmation input is ignored, leaving
    /// only Cancel.
    /// </summary>
    private void NoAvailablePerkSlots_Enter()
    {
        _Animator.SetBool(_TooManyPerksBoolParam, true);
        Navigation.SelectionEnabled = false;
    }

    private void NoAvailablePerkSlots_Update()
    {

    }

    private void AvailablePerkSlots_Enter()
    {
        _Animator.SetBool(_TooManyPerksBoolParam, false);
        Navigation.SelectionEnabled = true;
    }

    private void AvailablePerkSlots_Update()
    {
        // Polled only in this state, so confirming needs a free slot.
        if (InputController.GetConfirmationInput())
            ConfirmSelection();
    }
}
