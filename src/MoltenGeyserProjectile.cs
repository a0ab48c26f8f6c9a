/*
 * A geyser projectile that, on landing, plays a detonation effect and sound and deals Molten
 * damage if the tile can be attacked. If nobody stands on the tile, it also leaves a MoltenCasing
 * there.
 */
using System.Collections;
using System.Linq;
using Assets.Scripts.Utilites;
using UnityEngine;
using Random = UnityEngine.Random;
using Assets.Scripts.Actors.Projctiles;

public class MoltenGeyserProjectile : Projectile
{ 
     public EffectFactory.Effect DetonationEffect;
     public EnemyTypeData MoltenCasingActorData;
     
     public override bool CanBeKnockedBack => false;
     
     protected override IEnumerator CollideWithTile(IOccupiable tile)
     {
          DetonationEffect.Spawn(tile.StandPosition);
          AudioHelper.PlaySfx(GameInfo.SfxLibrary.Tiles_Breaking, false);
          
          if (tile is IAttackable attackable)
               yield return attackable.ApplyDamage(AttackPower, Source, Direction.None, DamageType.Molten);
          // The empty check runs after the damage has finished, and the new casing gets Boss so it
          // can check the boss while forging.
          if (!tile.OccupiedActors.Any())
          {
               var spawnedActor = ActorFactory.SpawnActor(MoltenCasingActorData, tile) as MoltenCasing;
               spawnedActor.Boss = Boss;
          }
     }
}
