/// <summary>
/// Gives a damage bonus for the first turns after reaching a floor. Arrival activates the perk and
/// resets the turn counter, and each new turn increments the counter. Both the bonus and the active
/// state hold only while the count is below Duration.
/// </summary>
public class OverPlungingPerk : PerkBase
{
    bool _Active;

    public int Damage = 2;
    public int Duration = 5;
    public BuffData IncreasedDamageBuff;

    private int _TurnsSincePlunge;

    public bool Active
    {
        get { return _Active; }
        set
        {
            // Returning on an unchanged value keeps the buff and lightning effect from being
            // restarted or ended again each turn.
            if (_Active == value)
                return;

            _Active = value;

            if (_Active)
            {
                StartBuff(IncreasedDamageBuff, false);
                Player.LightningEffectCtrl.SetLevel(this, 1);
            }
            else
            {
                EndBuff(IncreasedDamageBuff, false);
                Player.LightningEffectCtrl.End(this);
            }
        }
    }

    private int TurnsSincePlunge
    {
        get { return _TurnsSincePlunge; }
        set
        {
            _TurnsSincePlunge = value;
            DamageModifier = _TurnsSincePlunge < Duration ? Damage : 0;
        }
    }

    public override bool OnFloorReached(FloorInfo floor)
    {
        Active = true;
        TurnsSincePlunge = 0;
        return true;
    }

    public override bool OnNewTurn(int turnNumber)
    {
        TurnsSincePlunge++;
        // With Duration 5, turns 1 to 4 keep the bonus, and turn 5 ends it.
        Active = TurnsSincePlunge < Duration;
        return Active;
    }
}
