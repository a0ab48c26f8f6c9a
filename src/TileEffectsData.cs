/*
 * Inspector asset holding tween settings: ease, duration, power, vibration count and elasticity.
 */
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "Tile Effect Data", menuName = "Effects/Tile Effect" )]
public class TileEffectsData : ScriptableObject
{
    public Ease Ease;
    public float Duration;
    public float Power;
    public int Vibro;
    public float Elasticity;
}
