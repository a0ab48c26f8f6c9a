/// <summary>
/// Handler signature receiving an ActorBase and the IOccupiable tile entered.
/// </summary>
public delegate void OnActorEnteredTileEventHandler(ActorBase actor, IOccupiable tile);
