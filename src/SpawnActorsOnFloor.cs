/*
 * Takes an enemy type and a tile-list parameter. Execute returns success when the parameter object
 * is set and fail when it is null.
 */
using Assets.Scripts.BehaviorNodes;
using System.Collections.Generic;
using UnityEngine;

public class SpawnActorsOnFloor : ActionTask
{
    EnemyTypeData _ActorType;
    NodeParameter<List<TileBase>> _Tiles;


    public SpawnActorsOnFloor(EnemyTypeData actorType, NodeParameter<List<TileBase>> tiles)
    {
        _ActorType = actorType;
        _Tiles = tiles;
    }

    public override TaskResult Execute()
    {
        if (_Tiles != null)
        {
            foreach (var tile in _Tiles.Value)
            {
            }
            
            return TaskResult.success;
        }
        else
            return TaskResult.fail;

    }
}
