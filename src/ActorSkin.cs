/// <summary>
/// An actor's surface material: flesh, metal, rock, or None.
/// </summary>
public enum ActorSkin
{
    None,
    Flesh,
    Metal,
    Rock
}
