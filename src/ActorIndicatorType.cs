/// <summary>
/// Two kinds of actor indicator: player and enemy.
/// </summary>
public enum ActorIndicatorType
{
    Player,
    Enemy
}
