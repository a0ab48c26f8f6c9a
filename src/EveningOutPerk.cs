/// <summary>
/// On each floor reached, the floor's parity picks one of two states. Even floors start the
/// deal-extra-damage buff and set DamageModifier, while odd floors start the take-extra-damage buff
/// and set ValunerablityDamageModifier. Each state ends the other state's buff and zeroes the other
/// modifier.
/// </summary>
public class EveningOutPerk : PerkBase
{
    public int EvenFloorDamageBoostAmount = 1;
    public int OddFloorDamageValunerabilityAmount = 1;
    public BuffData TakeExtraDamageBuff;
    public BuffData DealExtraDamageBuff;

    public override bool OnFloorReached(FloorInfo floor)
    {
        if(floor.Number % 2 == 0)
        {
            StartBuff(DealExtraDamageBuff, false);
            EndBuff(TakeExtraDamageBuff, false);

            DamageModifier = EvenFloorDamageBoostAmount;
            ValunerablityDamageModifier = 0;
        }
        else
        {
            StartBuff(TakeExtraDamageBuff, false);
            EndBuff(DealExtraDamageBuff, false);

            DamageModifier = 0;
            ValunerablityDamageModifier = OddFloorDamageValunerabilityAmount;
        }

        return true;
    }
}
