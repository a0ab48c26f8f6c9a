/// <summary>
/// Three actor weight classes, from Light through Medium to Heavy.
/// </summary>
public enum ActorSize
{
    Light,
    Medium,
    Heavy
}
