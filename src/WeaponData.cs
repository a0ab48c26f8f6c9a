/*
 * Inspector asset holding a slide ease, special-tile slowdown and zoom settings, and a per-tile
 * duration defaulting to 0.015.
 */
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "Slow Down Data", menuName = "Data/Weapon")]
public class WeaponData : ScriptableObject
{
    public Ease SlideEase;
    public SlowDownEffectData CrossSpecialTileSlowdown;
    public ZoomEffectData CrossSpecialTileZoom;
    public float DurationPerTile = 0.015f;
}
