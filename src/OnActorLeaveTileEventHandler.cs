/// <summary>
/// Handler signature receiving an ActorBase and the IOccupiable tile left.
/// </summary>
public delegate void OnActorLeaveTileEventHandler(ActorBase actor, IOccupiable tile);
