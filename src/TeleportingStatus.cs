/*
 * Carries a TileBase reference and otherwise behaves as a plain ActorStatus.
 */
using UnityEngine;

public class TeleportingStatus : ActorStatus
{
    public TileBase TeleportingTile;
}
