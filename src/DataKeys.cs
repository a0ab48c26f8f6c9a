/// <summary>
/// String constants naming blackboard entries: target direction, actor, ability, tile, range,
/// ability arguments, predicted player moves and move count. Using the shared constants keeps the
/// spelling of each key identical for whatever code writes it and whatever code reads it.
/// </summary>
public class DataKeys
{
    public const string TargetDirection = "targetdirection";

    public const string TargetGridActor = "targetgridactor";

    public const string TargetAbility = "targetAbility";

    public const string TargetActor = "targetActor";

    public const string TargetTile = "targettile";

    public const string Range = "range";

    public const string AbilityArgs = "abilityargs";

    public const string PredictedPlayerMoveTiles = "predictedplayermovetiles";

    public const string NumberOfMoves = "numberofmoves";
}
