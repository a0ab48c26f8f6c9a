/*
 * Switches stats with turn parity. Even turns raise damage and vulnerability damage and set
 * reduction to 0. Odd turns lower damage and grant reduction; with the defaults, turn 3 gives
 * damage -1 and reduction 1. Each assignment triggers a PerkStore recompute, and the visual effect
 * is swapped to match.
 */
using UnityEngine;
using Assets.Scripts.Utilites;

public class TapDancingPerk : PerkBase
{
    public int EvenTurnDamageModifier = 1;
    public int EvenTurnValunerability = 1;
    public int OddTurnDamageModifier = -1;
    public int OddTurnDamageReduction = 1;

    private GameObject _SpawnedEffect;

    public override bool OnNewTurn(int turnNumber)
    {
        if (turnNumber % 2 == 0)
        {
            DamageModifier = EvenTurnDamageModifier;
            ValunerablityDamageModifier = EvenTurnValunerability;
            DamageReductionModifier = 0;

            UpdateEffect(Singleton<EffectFactory>.Instance.Perk_TapDancing_Atk);
        }
        else
        {
            DamageModifier = OddTurnDamageModifier;
            ValunerablityDamageModifier = 0;
            DamageReductionModifier = OddTurnDamageReduction;

            UpdateEffect(Singleton<EffectFactory>.Instance.Perk_TapDancing_Def);
        }

        return true;
    }

    private void UpdateEffect(EffectFactory.Effect effect)
    {
        // Only one effect is kept. The previous one is destroyed before the new one is attached to
        // the player at its local origin.
        if (_SpawnedEffect != null)
        {
            Destroy(_SpawnedEffect);
        }

        var player = GameInfo.Player.gameObject;
        _SpawnedEffect = effect.Spawn(player.transform.position);
        _SpawnedEffect.AttachTo(player);
        _SpawnedEffect.SetLocalPosition(Vector3.zero);
    }
}
