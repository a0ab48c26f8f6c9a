/// <summary>
/// Declares no members, so it serves only as a type marker.
/// </summary>
public interface IDarknessSubscriber
{
}
