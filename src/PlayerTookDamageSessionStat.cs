/*
 * Logs damage to the player; 5 points reads "Player took 5 (<type>) damage from <source> ", with a
 * trailing space.
 */
using Newtonsoft.Json.Linq;

public class PlayerTookDamageSessionStat : SessionStat
{
    public DamageType DamageType;
    public string Source;
    public int Amount;

    public override string ToString()
    {
        return $"Player took {Amount} ({DamageType.ToString()}) damage from {Source} ";
    }
}
