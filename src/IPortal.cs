/// <summary>
/// Portal contract: TeleportTo takes a grid actor; CompletedTeleport takes nothing.
/// </summary>
public interface IPortal
{
    void TeleportTo(IGridActor actor);
    void CompletedTeleport();
}
