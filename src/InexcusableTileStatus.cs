/*
 * Tile status type with no members beyond those of TileStatus.
 */
using UnityEngine;

public class InexcusableTileStatus : TileStatus
{
}   
