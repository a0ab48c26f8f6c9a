/*
 * Behaviour-tree parameters about the player that every node can share: the player actor, the
 * tile it stands on and the space it occupies. GridPlayerController sets them, and enemy and boss
 * nodes read them when they run.
 */
public static class WorldBlackBoard
{
    public static NodeParameter<IGridActor> Player = new NodeParameter<IGridActor>("Player");

    public static NodeParameter<TileBase> PlayerTile = new NodeParameter<TileBase>("PlayerTile");

    public static NodeParameter<IOccupiable> PlayerSpace = new NodeParameter<IOccupiable>("PlayerSpace");
}
