/*
 * The base type for anything that produces a floor.
 */
using UnityEngine;

public abstract class FloorSelector
{
    public abstract FloorInfo SpawnFloor();
}
