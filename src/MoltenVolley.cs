/*
 * Boss ability that rains molten globs on a randomly chosen tagged area. Each run copies one tag
 * from DebrisSpawnTags into EffectedAreaTag and starts the trigger animation and spawn effect
 * alongside. It then drops one glob per tile in shuffled order, with SpawnDelayTime between them,
 * and marks the ability executed only after the last glob.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;
using UnityEngine;

public class MoltenVolley : BossAbility
{
    public string MoltenVolletAnimationTrigger = "MoltenVolley";

    public NodeParameter<string> EffectedAreaTag = new NodeParameter<string>();

    public Transform SpawnAchor;
    public float SpawnEffectOffsetTime = 0.2f;
    public EffectFactory.Effect SpawnEffect;
    public List<string> DebrisSpawnTags;
    public float SpawnDelayTime = 0.1f;
    public float SpawnHeight;
    public GameObject MoltenGlobPrefab;

    private NodeParameter<List<IOccupiable>> _AttackTiles = new NodeParameter<List<IOccupiable>>();
    
    public override void Initialize(BlockBossController boss)
    {
        base.Initialize(boss);
        Sequence = new Sequencer
        {
            children = new List<Task>
            {
                new IfTrue(CanPerformAbility)
                {
                    TrueTask = new Sequencer
                    {
                        children = new List<Task>
                        {
                            new PerformAction(() => EffectedAreaTag.Value = DebrisSpawnTags.PickRandom()),
                            new GetTiles(_AttackTiles, _Boss.Floor, EffectedAreaTag),
                            new PerformAction(()=> StartCoroutine(TriggerVisual())),
                            new PerformCoroutine(() => SpawnVolley()),
                            new PerformAction(() => OnAbilityExecuted()),
                        }
                    },
                }
            }
        };
    }

    IEnumerator SpawnVolley()
    {
        // Spaces are read again by tag and shuffled for a random drop order. For example, 5 tiles
        // with a 0.1-second delay give globs at 0, 0.1, 0.2, 0.3 and 0.4 seconds, and the
        // coroutine ends at 0.5.
        var spaces = _Boss.Floor.GetSpacesWithTag(EffectedAreaTag.Value).ToList();
        spaces.Shuffle();

        foreach (var space in spaces)
        {
            if (space is TileBase tile)
            {
                SpawnMoltenSpit(tile, true);
                yield return new WaitForSeconds(SpawnDelayTime);
            }
        }
    }

    private MoltenFallingGlob SpawnMoltenSpit(TileBase targetTile, bool fromSky)
    {
        // Each glob starts SpawnHeight above its tile's stand position and is parented to that
        // tile's floor.
        var spawnPosition = targetTile.StandPosition + (Vector3.up * SpawnHeight);
        var moltenSpitActor = Instantiate(MoltenGlobPrefab, spawnPosition, Quaternion.identity).GetComponent<MoltenFallingGlob>();

        moltenSpitActor.Boss = _Boss;
        moltenSpitActor.transform.SetParent(targetTile.Floor.transform);
        moltenSpitActor.Initialize(targetTile);
        // Attack power is set only after Initialize has run.
        moltenSpitActor.BaseAttackPower = _Boss.BaseAttackPower;
        return moltenSpitActor;
    }

    private IEnumerator TriggerVisual()
    {
        ((ActorAnimationController) _Boss.AnimationCtrl).SetTrigger(MoltenVolletAnimationTrigger);
        // The spawn effect appears SpawnEffectOffsetTime after the animation trigger.
        yield return new WaitForSeconds(SpawnEffectOffsetTime);
        SpawnEffect.Spawn(SpawnAchor.position);
    }
}
