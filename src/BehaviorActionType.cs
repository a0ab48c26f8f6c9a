/// <summary>
/// Declares no members, so only its default zero value exists.
/// </summary>
public enum BehaviorActionType
{
}
