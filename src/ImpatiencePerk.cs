/*
 * Builds a decaying damage bonus from consecutive turns. Each turn adds ComboRate if the decay
 * timer is still running and then restarts the timer. When the timer expires, DecayRate is
 * subtracted, and the timer restarts until the bonus reaches zero. The truncated bonus picks a
 * buff and lightning level, and taking damage or finishing a floor resets everything.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class ImpatiencePerk : PerkBase
{
    public int MaxDamage = 3;
    public float DecayTime = 1;
    public float ComboRate = 0.5f;
    public float DecayRate = 0.5f;
    public float TimePerAttack = 0.3f;
    public BuffData[] BuffData;

    private float Damage
    {
        get { return _Damage; }
        set
        {
            // The clamp keeps Damage within 0..MaxDamage, and the cast truncates, so 1.5 gives a
            // modifier of 1. PerkStore is notified after every change.
            _Damage = Mathf.Clamp(value, 0, MaxDamage);
            DamageModifier = (int)_Damage;
            Singleton<PerkStore>.Instance.UpdatePassiveModifierValues();
        }
    }

    private BuffData _currentBuff;
    private float _Damage;
    private float _Decay;
    
    Coroutine DecayBuffCoroutine;

    public override bool OnNewTurn(int turnNumber)
    {
        Proc();

        return base.OnNewTurn(turnNumber);
    }

    private void Proc()
    {
        // Turns taken during a plunge neither build the combo nor restart the timer.
        if (GameInfo.Player.IsPlunging()) return;
        if (DecayBuffCoroutine != null) //If already active, stop coroutine and width ramp amount
        {
            StopCoroutine(DecayBuffCoroutine);
            // With ComboRate 0.5, the first turn only starts the timer. A second turn before it
            // expires makes Damage 0.5 (modifier 0), and a third makes it 1.0 (modifier 1).
            Damage += ComboRate;
        }

        SetLevel(DamageModifier);
        DecayBuffCoroutine = StartCoroutine(DecayBuff());
    }

    private void SetLevel(int level)
    {
        if (level == 0) //End status
        {
            Player.LightningEffectCtrl.End(this);
            EndBuff(_currentBuff, false);
            _currentBuff = null;
            return;
        }

        // Level 1 maps to BuffData[0]. Levels past the array keep the current buff but still pass
        // their index to the lightning effect.
        var index = level - 1;
        var silent = true;

        if (index < BuffData.Length)
        {
            if (_currentBuff != BuffData[index])
            {
                EndBuff(_currentBuff, silent);
                _currentBuff = BuffData[index];
                StartBuff(_currentBuff, silent);
            }
        }

        Player.LightningEffectCtrl.SetLevel(this, index);
    }

    public override bool OnFloorCompleted(FloorInfo floor)
    {
        Stop();

        return base.OnFloorCompleted(floor);
    }
    
    private void Stop()
    {
        Damage = 0;
        SetLevel(0);

        if (DecayBuffCoroutine != null)
        {
            StopCoroutine(DecayBuffCoroutine);
            DecayBuffCoroutine = null;
        }
    }

    public override bool OnPlayerSlideAttack(int travelDistance, List<IOccupiable> attackedSpaces)
    {
        _Decay += TimePerAttack;

        return base.OnPlayerSlideAttack(travelDistance, attackedSpaces);
    }

    public override bool OnPlayerTakenDamage(object source, int amount)
    {
        Stop();
        return base.OnPlayerTakenDamage(source, amount);
    }

    IEnumerator DecayBuff()
    {
        // Slide attacks during this wait add TimePerAttack to _Decay, which lengthens the wait.
        _Decay = DecayTime;

        while (_Decay > 0)
        {
            yield return new WaitForEndOfFrame();
            _Decay -= Time.deltaTime;
        }

        Damage -= DecayRate;
        SetLevel(DamageModifier);

        if (Damage > 0)
        {
            DecayBuffCoroutine = StartCoroutine(DecayBuff());
        }
        else
        {
            DecayBuffCoroutine = null;
        }
    }
}
