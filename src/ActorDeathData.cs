/*
 * Settings for the death of an actor: the animation time, the fade time and whether to shrivel.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ActorDeath Data", menuName = "Data/Actor/Death")]
public class ActorDeathData : ScriptableObject
{
    public float DeathAnimationTime;
    public bool PlayDeathShrival = true;
    public float DeathFadingTime = 0.5f;
}
