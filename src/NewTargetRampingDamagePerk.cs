/*
 * Ramps damage while each attack hits targets different from the previous attack's. The first
 * attack only records its targets. Each later attack on an entirely new set raises the combo, up
 * to MaxCombo, and hitting any repeated target resets it. Moving without attacking lowers the
 * combo by one. The combo maps to the highest Level whose ComboLevel it reaches, and that Level
 * sets the buff, lightning level and DamageModifier.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NewTargetRampingDamagePerk : PerkBase
{
    [System.Serializable]
    public class Level
    {
        public BuffData BuffData;
        public int LightningEffectLevel;
        public int ComboLevel = 1;
        public int DamageModifier = 1;
    }

    public Level[] Levels;
    public int MaxCombo = 3;
    Level _current;
    int currentCombo;
    List<IGridActor> _lastTargetsHit = new List<IGridActor>();

    public override bool OnPlayerAboutToHitActors(List<IGridActor> hitActors, int amount)
    {
        if (!_lastTargetsHit.Any())
        {
            _lastTargetsHit.AddRange(hitActors);
            return false;
        }
        else
        {
            // Any overlap with the previous targets resets the combo. SetLevel(null) also empties
            // the remembered list, so the next attack counts as a first attack again.
            if (_lastTargetsHit.Any(a => hitActors.Contains(a)))
            {
                currentCombo = 0;
                SetLevel(null);
                return true;
            }
            _lastTargetsHit = new List<IGridActor>(hitActors);
            IncrementCombo();
            return true;
        }
    }

    public override bool OnRemoved()
    {
        SetLevel(null);
        return false;
    }

    public override bool OnPlayerMoveWithoutAttacking()
    {
        DecayCombo();
        return true;
    }

    void DecayCombo()
    {
        currentCombo = Mathf.Max(0, currentCombo - 1);
        UpdateLevel();
    }

    void IncrementCombo()
    {
        currentCombo = Mathf.Min(MaxCombo, currentCombo + 1);
        UpdateLevel();
    }

    public override bool OnFloorCompleted(FloorInfo floor)
    {
        currentCombo = 0;
        SetLevel(null);
        return false;
    }

    void UpdateLevel()
    {
        Level current = null;

        for (var i = 0; i < Levels.Length; i++)
        {
            if (Levels[i].ComboLevel > currentCombo)
            {
                break;
            }
            current = Levels[i];
        }
        SetLevel(current);
    }

    void SetLevel(Level level)
    {
        if (_current != null)
        {
            // The old buff ends with the flag set when another level replaces it. The new buff
            // starts with the flag set only above ComboLevel 1.
            EndBuff(_current.BuffData, level != null);
        }
        _current = level;

        if (_current != null)
        {
            StartBuff(_current.BuffData, _current.ComboLevel > 1);
            Player.LightningEffectCtrl.SetLevel(this, _current.LightningEffectLevel);
            DamageModifier = _current.DamageModifier;
        }
        else
        {
            // This also runs when the combo decays to a level below every entry, so the target
            // history is forgotten too.
            _lastTargetsHit.Clear();

            DamageModifier = 0;
            Player.LightningEffectCtrl.End(this);
        }
    }
}
