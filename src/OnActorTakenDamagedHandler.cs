/// <summary>
/// Handler signature receiving a grid actor and the int damage taken.
/// </summary>
public delegate void OnActorTakenDamagedHandler(IGridActor actor, int damageTaken);
