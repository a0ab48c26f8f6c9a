/// <summary>
/// Handler signature that receives the grid actor that was defeated.
/// </summary>
public delegate void OnActorDefeatedEventHander(IGridActor defeatedActor);
