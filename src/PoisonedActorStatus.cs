/// <summary>
/// Adds nothing to ActorStatus; its type can be found through the factory's generic lookups.
/// </summary>
public class PoisonedActorStatus : ActorStatus
{
}
