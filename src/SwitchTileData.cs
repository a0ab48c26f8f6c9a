/*
 * Serializable flags for a switch tile: enabled, spawn roles and trap-type names.
 */
using System;
using UnityEngine;

[Serializable]
public class SwitchTileData
{
    public bool Enabled = false;
    public bool PlayerSpawn = false;
    public bool EnemySpawn = false;

    public string[] TrapTypes;
}
