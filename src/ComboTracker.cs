/*
 * Counts the player's consecutive hits as a combo and tracks the highest combo reached. Each hit
 * adds one and restarts the decay countdown, and taking damage resets the combo to zero. Decay
 * runs either once per turn after enough idle turns or on a real-time timer, depending on
 * RealTimeComboDecay. The hooks for hits, damage and new turns are registered in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Assets.Scripts.Utilites;

public class ComboTracker : Singleton<ComboTracker>
{
    public bool RealTimeComboDecay = false;
    private float realTimeDecayTime;
    public float ComboDecayRate = 1;
    public float ComboDecayAmount = 1;

    public float HighestCombo = 0;
    public float CurrentCombo = 0;
    public int TurnsSinceLastCombo = 0;

    void Start()
    {
        TurnController.Instance.OnNewTurnEvent += new TurnController.TurnEventHandler(OnNewTurn);
        MessageController.StartListening("PlayerHitSomething", new MessageController.MessageDelegate(PlayerHitSomething));
        MessageController.StartListening("PlayerTookDamage", new MessageController.MessageDelegate(PlayerWasHit));
    }

    private void PlayerHitSomething(params object[] args)
    {
        AddCombo();
    }

    private void PlayerWasHit(params object[] args)
    {
        ResetCombo();
    }

    private void OnNewTurn(int turnNumber)
    {
        TurnsSinceLastCombo++;
        if (RealTimeComboDecay == true)
        {
            return;
        }
        // With a rate of 1, the second turn without a hit decays; the counter is not reset, so
        // each later idle turn decays again.
        if (TurnsSinceLastCombo > ComboDecayRate)
        {
            DecayCombo();
        }
    }

    private void Update()
    {
        if (RealTimeComboDecay == true)
        {
            // Each time the countdown passes below zero it restarts at ComboDecayRate seconds and
            // takes one decay step.
            if (realTimeDecayTime < 0)
            {
                realTimeDecayTime = ComboDecayRate;
                DecayCombo();
            }
            else
            {
                realTimeDecayTime -= Time.deltaTime;
            }
        }
    }

    private void PlayerHit(GridActorController actor, int damagedTaken)
    {
        ResetCombo();
    }

    public void AddCombo()
    {
        TurnsSinceLastCombo = 0;
        // A hit restarts both decay clocks, so decay only begins after a gap in hits.
        realTimeDecayTime = ComboDecayRate;
        SetCombo(CurrentCombo + 1);
        if (CurrentCombo > HighestCombo)
        {
            HighestCombo = CurrentCombo;
        }
    }

    public void DecayCombo()
    {
        // A negative decay amount is treated as losing the whole combo at once.
        if (ComboDecayAmount < 0)
        {
            ResetCombo();
            return;
        }
        SetCombo(CurrentCombo - ComboDecayAmount);
    }

    public void ResetCombo()
    {
        SetCombo(0);
    }

    private void SetCombo(float value)
    {
        // The combo is floored at zero, so a decay of 1 from 0.5 leaves 0.
        if (value < 0)
        {
            value = 0;
        }
        CurrentCombo = value;
    }
}
