/*
 * Passes at most once per cooldown window, measured in turn numbers.
 */
using UnityEngine;


public class CooldownCondition : Conditional
{
    int CooldownTime;
    int CurrentCooldown;

    public CooldownCondition(int cooldownTime) : base()
    {
        CooldownTime = cooldownTime;
    }

    public override bool CheckCondition()
    {
        // A pass sets the next ready turn. With a cooldown of 3, passing on turn 5 blocks turns 6
        // and 7 and passes again on turn 8. The field starts at 0, so the first check passes
        // whenever the turn number is 0 or more.
        if (CurrentCooldown <= Singleton<TurnController>.Instance.turnNumber)
        {
            CurrentCooldown = Singleton<TurnController>.Instance.turnNumber + CooldownTime;
            return true;
        }
        return false;
    }

    public override void OnCompleted()
    {
        base.OnCompleted();
    }

}
