/// <summary>
/// Adds one cheat-death chance for the player on pickup; an enemy returns early, so the base
/// removal never runs and the pickup stays.
/// </summary>
public class CheatDeathPickup : PickupBase
{
    public override PickupItemType PickupItemType { get { return PickupItemType.CheatDeath; } }

    public override void ActorAquirePickup(IInventoryHolder actor)
    {
        if (!ShouldRegisterPickup(actor))
            return;
        if (actor is GridEnemyController)
            return;
        if (actor is GridPlayerController)
        {
            ++GameInfo.Player.CheatDeathChances;
        }
        base.ActorAquirePickup(actor);
    }
}
