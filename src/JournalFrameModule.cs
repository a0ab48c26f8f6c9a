/*
 * The journal's root frame. On activation it plays the open sound and selects a default control
 * after the frame ends. Child elements report selected perks, potions and buffs to it for the
 * shared detail panel, and a Cancel input key pops the game state to close the journal.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class JournalFrameModule : Module
{
    public float Cooldown = 0.5f;
    public JournalUIElementDetailModule DetailsModule;
    public Selectable DefaultSelected;

    private float _InputCooldownTime;

    protected override void OnActivated()
    {
        base.OnActivated();
        AudioHelper.PlaySfx(Sfx.UiOpenMenu);
        StartCoroutine(SelectDefault());
    }

    protected override void OnDeactivated()
    {
        _InputCooldownTime = Cooldown;
        AudioHelper.PlaySfx(Sfx.UiCloseMenu);
        base.OnDeactivated();
    }

    private IEnumerator SelectDefault()
    {
        yield return new WaitForEndOfFrame();
        DefaultSelected.Select();
    }

    public void PerkElementSelected(PerkData perk)
    {
        DetailsModule.UpdatePerkDetails(perk);
    }

    public void PotionElementSelected(PotionData potion)
    {
        DetailsModule.UpdatePotionDetails(potion);
    }

    public void BuffElementSelected(Buff buff)
    {
        DetailsModule.UpdateBuffDetails(buff);
    }

    public void OnInputKeyInvoked(InputKeyEntryData inputKey)
    {
        // Receives the messages that InputKeyEntryModule sends upwards; keys other than Cancel are
        // ignored here.
        var key = inputKey.InputKey;
        
        if (key == InputController.InputKeyType.Cancel)
        {
            Leave();
        }
    }

    private void Leave()
    {
        Singleton<MasterGameStateController>.Instance.PopState();
    }
}
