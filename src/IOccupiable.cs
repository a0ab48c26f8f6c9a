/*
 * A grid space that grid actors can enter and leave, with a row, column, floor and a position to
 * stand on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public interface IOccupiable
{
    int Row { get; }
    int Column { get; }
    FloorInfo Floor { get; }
    Vector3 StandPosition { get; }
    List<IGridActor> OccupiedActors { get; }
    object Locked { get; set; }
    Transform transform { get; }
    GameObject gameObject { get; }

    void Enter(IGridActor actor, bool triggerEvents);
    void Leave(IGridActor actor, bool triggerEvents = true);
    bool ShouldBlockTrace();
    /// <summary>
    /// Defaults: stop at a gap, range 100, and blocked traces not ignored.
    /// </summary>
    Datatypes.TileHitTraceInfo Trace(Direction direction, bool stopAtGap = true, int range = 100, bool ignoreBlockedTrace = false);
    List<TileBase> GetNeighboringTiles();
    IEnumerator PushOccupiedAway(GameObject source, int damage = 1);
}
