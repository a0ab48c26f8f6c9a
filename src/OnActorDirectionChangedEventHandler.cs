/// <summary>
/// Handler signature receiving an ActorBase and a Direction; returns void.
/// </summary>
public delegate void OnActorDirectionChangedEventHandler(ActorBase actor, Direction direction);
