/// <summary>
/// Enrages the player while health is at or below half. On acquisition and on every health change
/// it re-evaluates: when low it sets the enrage visual, DamageModifier and the extra-damage buff,
/// and otherwise it clears all three. The return value is true only while the low-health state
/// holds.
/// </summary>
public class DesperationPerk : PerkBase
{
    public int EnrageEffectLevel = 1;
    public int LowHealthDamageBuff = 2;
    public BuffData DealExtraDamageBuff;

    public override bool OnAcquired()
    {
        return UpdatePerkState(Player.HealthCtrl.HealthPoints);
    }

    public override bool OnPlayerHealthValueChanged(MinMaxInt health)
    {
        return UpdatePerkState(health);
    }

    private bool UpdatePerkState(MinMaxInt health)
    {
        if (health.percentage <= 0.5f)
        {
            Player.EnrageVisualCtrl.SetLevel(this, EnrageEffectLevel);
            DamageModifier = LowHealthDamageBuff;
            StartBuff(DealExtraDamageBuff, false);

            return true;
        }

        Player.EnrageVisualCtrl.EndEnrage(this);
        EndBuff(DealExtraDamageBuff, false);
        DamageModifier = 0;

        return false;
    }
}
