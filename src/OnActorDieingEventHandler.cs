/// <summary>
/// Handler signature receiving the grid actor that is dying; returns void.
/// </summary>
public delegate void OnActorDieingEventHandler(IGridActor actor);
