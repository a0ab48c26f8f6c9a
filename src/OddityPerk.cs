/// <summary>
/// On each floor reached, odd floors start the deal-extra-damage buff and set DamageModifier. Even
/// floors start the take-extra-damage buff and set ValunerablityDamageModifier. Each state ends the
/// other state's buff and zeroes the other modifier, the reverse of EveningOutPerk.
/// </summary>
public class OddityPerk : PerkBase
{
    public int EvenFloorValunerabilityAmount = 1;
    public int OddFloorDamageBoostAmount = 1;
    public BuffData TakeExtraDamageBuff;
    public BuffData DealExtraDamageBuff;

    public override bool OnFloorReached(FloorInfo floor)
    {
        if(floor.Number % 2 != 0)
        {
            StartBuff(DealExtraDamageBuff, false);
            EndBuff(TakeExtraDamageBuff, false);

            DamageModifier = OddFloorDamageBoostAmount;
            ValunerablityDamageModifier = 0;
        }
        else
        {
            StartBuff(TakeExtraDamageBuff, false);
            EndBuff(DealExtraDamageBuff, false);

            DamageModifier = 0;
            ValunerablityDamageModifier = EvenFloorValunerabilityAmount;
        }

        return true;
    }
}
