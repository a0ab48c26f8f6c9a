/// <summary>
/// Watches for blows that would empty the player's health. Before damage, if the remaining hit
/// points are above one but no more than the incoming amount, it shows the perk name and sets
/// ShouldSurviveWithOneHp, and the next turn clears that flag. The survive buff is shown only while
/// health is above one.
/// </summary>
public class GutsPerk : PerkBase
{
    public BuffData SurviveBuff;

    public override bool OnAcquired()
    {
        UpdatePerkStatus(GameInfo.Player.HealthCtrl.HealthPoints);

        return base.OnAcquired();
    }

    public override bool OnPlayerAboutToBeDamaged(ActorBase actor, int amount)
    {
        var health = actor.HealthCtrl.TotalRemainingHitPoints;
        // With 3 remaining and 5 incoming it fires. With exactly 1 remaining it never fires,
        // whatever the amount.
        if (health > 1 && health <= amount)
        {
            ProcPerkName();
            ShouldSurviveWithOneHp = true;

            return true;
        }

        return false;
    }

    public override bool OnPlayerHealthValueChanged(MinMaxInt health)
    {
        UpdatePerkStatus(health);
        return false;
    }

    private void UpdatePerkStatus(MinMaxInt health)
    {
        if (health.value <= 1)
        {
            EndBuff(SurviveBuff, false);
        }
        else
        {
            StartBuff(SurviveBuff, false);
        }
    }

    public override bool OnNewTurn(int turnNumber)
    {
        if (ShouldSurviveWithOneHp)
            ShouldSurviveWithOneHp = false;

        return base.OnNewTurn(turnNumber);
    }
}
