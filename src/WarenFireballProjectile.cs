/*
 * Fireball projectile that, on hitting a tile, hides its graphic, plays a detonation and sends a
 * shockwave across the tiles within Radius. For each of those tiles it deals Molten damage unless
 * the boss stands there, applies burning to tiles with creeping vines, and spawns a burning
 * effect. Its trail effect is fizzled when the object is destroyed.
 */
using UnityEngine;
using Assets.Scripts.Utilites;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Assets.Scripts.Actors.Projctiles;

public class WarenFireballProjectile : Projectile
{
    public EffectFactory.Effect DetonationEffect;

    public bool LeaveFirePatches;
    public int BurnDuration;
    public Color PatchesColor;

    public EffectFactory.Effect TileBurningEffect;

    public float ShockwaveDuration = 0.4f;
    public float ShockwaveStrength = 3f;
    public int ShockwaveRadius = 10;

    public GameObject TrailEffect;

    protected override IEnumerator CollideWithTile(IOccupiable tile)
    {
        Graphic.gameObject.SetActive(false);
        DetonationEffect.Spawn(tile.StandPosition);
        AudioHelper.PlaySfx(Sfx.FireballImpact);

        //Disable boss from attacking itself
        var effectedTiles = tile.GetTilesInRadius(Radius);
        if (effectedTiles.Any())
        {
            TileEffectFactory.CreateShockwave(tile.Floor, effectedTiles.ToArray(), ShockwaveRadius, ShockwaveStrength, ShockwaveDuration);
        }

        foreach (var target in effectedTiles)
        {
            if (target != null)
            {
                // continue skips the rest of the loop body for tiles holding the boss, so those
                // tiles also get no burn status and no burning effect.
                if (target.OccupiedActors.Contains(Boss))
                    continue;

                yield return target.ApplyDamage(AttackPower, Source, Direction.None, DamageType.Molten);
            }

            if (target.HasTileStatus<CreepingVinesTileStatus>())
            {
                // The burn lasts BurnDuration turns and takes PatchesColor.
                BurningTileStatus burnStatueInst = target.ApplyTileStatus<BurningTileStatus>(Boss, StatusDurationType.Turns, BurnDuration);
                burnStatueInst.color = PatchesColor;
            }

            TileBurningEffect.Spawn(target.StandPosition).AttachTo(target.gameObject);
        }

    }


    void OnDestroy()
    {
        TrailEffect.Fizzle(1f);
    }
}
