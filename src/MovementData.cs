/*
 * Holds a single tuning value: the duration of an actor move.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Movement" , menuName = "Actor/Movment Data") ]
public class MovementData : ScriptableObject
{
    public float Duration;
}
