/*
 * Boss ability that warns on the tiles tagged EffectedAreaTag for one turn and then fires one
 * projectile from SpawnAchor at each of them. The sequence sets the geyser animation bool, marks
 * the ability executed, then fetches and highlights the tiles. After one turn it clears the bool
 * and highlights and starts SpoutSpawn without waiting for it.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Utilites;
using UnityEngine;

public class MoltenGeyser : BossAbility
{
    public NodeParameter<string> EffectedAreaTag = new NodeParameter<string>();
    /// <summary>
    /// Filled by GetTiles and then read by both highlight tasks and by SpoutSpawn.
    /// </summary>
    private NodeParameter<List<IOccupiable>> _SpoutAttackTiles = new NodeParameter<List<IOccupiable>>();
    public Transform SpawnAchor;
    
    public GameObject ProjectilePrefab;
    public float SpawnDelay;

    private string PerformGeyserTigger = "MoltenGeyser";
    
    public override void Initialize(BlockBossController boss)
    {
        base.Initialize(boss);
        Sequence = new Sequencer(new Task[]
        {
            new IfTrue(()=> CanPerformAbility())
            {
                TrueTask = new Sequencer(new Task[]
                {
                    new PerformAction(()=> _Boss.AnimationCtrl.SetBool(PerformGeyserTigger, true)),
                    new PerformAction(() => OnAbilityExecuted()),
                    new GetTiles(_SpoutAttackTiles, _Boss.Floor, EffectedAreaTag),
                    new SetTileHighlight(_Boss, true, _SpoutAttackTiles, DamageType.Normal),
                    new WaitTurns(1),
                    new PerformAction(()=> _Boss.AnimationCtrl.SetBool(PerformGeyserTigger, false)),
                    new SetTileHighlight(_Boss, false, _SpoutAttackTiles, DamageType.Normal),
                    new PerformAction(() => StartCoroutine(SpoutSpawn(_SpoutAttackTiles.Value, SpawnDelay))),
                }){continueOnFail = true}
            }
        }) { continueOnFail = false };
    }

    private IEnumerator SpoutSpawn(IEnumerable<IOccupiable> spaces, float delay)
    {
        yield return new WaitForSeconds(delay);
        // Each TileBase gets its own coroutine, so all projectiles launch together after the
        // delay. Spaces of any other type are skipped.
        foreach(var space in spaces)
        {
            if(space is TileBase t)
            {
                StartCoroutine(SpawnProjectile(t));
            }
        }
    }
    
     public virtual IEnumerator SpawnProjectile(TileBase tile)
    {
        if(tile == null) yield break;

        var projectileGameObject = Instantiate(ProjectilePrefab, SpawnAchor.position, Quaternion.identity);
        var projectile = projectileGameObject.GetComponent<MoltenGeyserProjectile>();

        projectile.Boss = _Boss;
        projectile.BaseAttackPower = _Boss.BaseAttackPower;
        projectile.Source = gameObject;
            
        projectile.BaseAttackPower = _Boss.BaseAttackPower;
        // This coroutine lasts until the projectile's Init finishes.
        yield return projectile.Init(tile, SpawnAchor.position);
    }
}
