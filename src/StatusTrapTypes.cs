/// <summary>
/// Status trap kinds; Confused is the only member, with value 0.
/// </summary>
public enum StatusTrapTypes
{
    Confused
}
