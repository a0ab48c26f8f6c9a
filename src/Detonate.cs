/*
 * An explosion covering the actor's own tile and its neighboring tiles. Each of those tiles is
 * damaged, shows the detonation effect, and receives a confusion gas status for
 * SpawnedConfusionGasDuration turns. Execution finishes in a single step without waiting on the
 * damage.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;
using UnityEngine;

public class Detonate : Ability
{
    public int Range = 1;
    public int SpawnedConfusionGasDuration = 3;

    public EffectFactory.Effect DetonationEffect;

    protected override IEnumerator ExecuteAbility()
    {
        Detonation();
        yield break;
    }

    public void Detonation()
    {
        AudioHelper.PlaySfx(Singleton<GameInfo>.Instance.MainSfxLib.GooDetonate, false, 1.0f, 1.0f, false);

        foreach (TileBase tile in EffectedTiles)
        {
            if (tile == null)
                continue;

            // Damage direction points from the actor toward each tile.
            Direction damageDirection = Actor.DominateSpace.GetDirectionTowards(tile, false);
            // Started, not awaited, so all tiles are hit in the same frame.
            StartCoroutine(tile.ApplyDamage(Actor.AttackPower, Actor.gameObject, damageDirection, DamageType.Normal));

            DetonationEffect.Spawn(tile.StandPosition);
            tile.ApplyTileStatus<ConfusionGasTileStatus>(Actor.gameObject, Scripts.Model.StatusDurationType.Turns, SpawnedConfusionGasDuration);
        }
    }

    public override void UpdateEffectedTiles()
    {
        if (Actor.DominateSpace == null)
        {
            EffectedTiles = new TileBase[0];
            return;
        }

        List<TileBase> tiles = Actor.DominateSpace.GetNeighboringTiles();

        //  check if space is a tile and add it to the list of
        //  effected tiles
        if (Actor.DominateSpace is TileBase)
            tiles.AddIfUnique((TileBase)Actor.DominateSpace);

        EffectedTiles = tiles.ToArray();
    }
}
