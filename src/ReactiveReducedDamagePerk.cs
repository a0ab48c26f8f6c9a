/// <summary>
/// Alternates on every hit taken. Odd hits start a buff and set the reduction to the hit's amount
/// minus one, so a hit of 3 gives 2. Even hits end the buff.
/// </summary>
public class ReactiveReducedDamagePerk : PerkBase
{
    public BuffData ReducedDamageBuff;
    bool _Proced;

    public override bool OnPlayerTakenDamage(object source, int amount)
    {
        _Proced = !_Proced;
        if (_Proced)
        {
            StartBuff(ReducedDamageBuff, false);
            DamageReductionModifier = amount - 1;
        }
        else
        {
            EndBuff(ReducedDamageBuff, false);
            DamageReductionModifier = 0;
        }
        return false;
    }
}
