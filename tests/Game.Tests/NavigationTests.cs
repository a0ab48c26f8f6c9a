/*
 * Checks that the A* pathfinder routes around the tile the player stands on. It scans the current
 * floor for a movable tile that has movable neighbours on both sides along a north-east or
 * north-west lane, puts the player on that tile, and asks for a path from one neighbour to the
 * other. The first pair that yields a path is checked and ends the test. Pairs without a path are
 * skipped, and the test fails only if no pair yields one.
 */
using System.Linq;
using Xunit;

public class NavigationTests
{
    [Fact]
    public void ShortestPathGoesAroundAnOccupiedTile()
    {
        Scene.BootToPlaying();
        var player = GameInfo.Player;

        foreach (var occupied in FloorInfo.Current.Tiles)
        {
            foreach (var direction in new[] { Direction.NorthEast, Direction.NorthWest })
            {
                var start = occupied.GetTileInLane(direction.Back());
                var end = occupied.GetTileInLane(direction);
                if (start == null || end == null || !occupied.CanMoveInto() || !start.CanMoveInto() || !end.CanMoveInto())
                    continue;

                player.LeaveAll();
                player.Enter(occupied);
                var path = AStarNavigationV2.Instance.GetShortestPath(start, end);
                if (path == null)
                    continue;

                // The path runs back from the target to the source, around the player's tile.
                Assert.DoesNotContain(occupied, path);
                // The path is listed from end to start. The straight line start, occupied, end is
                // three tiles, so a detour without the middle tile needs more than three.
                Assert.Equal(end, path.First());
                Assert.Equal(start, path.Last());
                Assert.True(path.Count > 3);
                return;
            }
        }
        Assert.Fail("no free tiles on both sides of a tile with a way around it");
    }
}
