/// <summary>
/// Each time the player takes damage, it applies a one-turn ReactiveBlinkActorStatus from this perk
/// and labels that status with the proc buff and the perk name.
/// </summary>
public class ReactiveBlinkPerk : PerkBase
{
    public BuffData ReactiveBlinkProcBuff;

    public override bool OnPlayerTakenDamage(object source, int amount)
    {
        var status = ActorStatusFactory.ApplyStatus<ReactiveBlinkActorStatus>(GameInfo.Player, this, StatusDurationType.Turns, 1);
        status.BuffData = ReactiveBlinkProcBuff;
        status.BuffName = Data.PerkName;

        return true;
    }
}
