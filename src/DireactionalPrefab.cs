/*
 * Pairs a direction with the prefab used for it.
 */
using UnityEngine;


[System.Serializable]
public class DireactionalPrefab
{
    public Direction Direction;
    public GameObject Prefab;
}
