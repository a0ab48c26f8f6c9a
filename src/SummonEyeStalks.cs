/*
 * Summons eye-stalk enemies while fewer than EyeStalkSpawnLimit exist on the floor. Each summon
 * picks one tag from EyeStalkSpawnTags at random, gathers the tiles with that tag and spawns up to
 * EyeStalksPerSummon stalks on empty ones. Live stalks are counted afresh each time by searching
 * the floor's children, so stalks that have been destroyed free room for new summons.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SummonEyeStalks : BossAbility
{
    public EnemyTypeData EnemyToSpawn;
    public NodeParameter<string> EffectedAreaTag = new NodeParameter<string>();
    public NodeParameter<List<IOccupiable>> ValidEyeStalkLocations = new NodeParameter<List<IOccupiable>>();
    public int EyeStalkSpawnLimit = 4;
    public int EyeStalksPerSummon = 2;
    public List<string> EyeStalkSpawnTags;
    public EyeStalk[] SummonedEyeStalks => _Boss.Floor.GetComponentsInChildren<EyeStalk>();

    public override bool CanPerformAbility()
    {
        return base.CanPerformAbility() && SummonedEyeStalks.Length < EyeStalkSpawnLimit;
    }

    public override void Initialize(BlockBossController boss)
    {
        base.Initialize(boss);

        Sequence = new Sequencer(new Task[]
        {
            new IfTrue(() => CanPerformAbility())
            {
                TrueTask = new Sequencer()
                {
                     children = new List<Task>
                     {
                         new PerformAction(()=> OnAbilityExecuted()),

                         new PerformAction(()=> EffectedAreaTag.Value = EyeStalkSpawnTags.PickRandom()),
                         new GetTiles(ValidEyeStalkLocations, _Boss.Floor, EffectedAreaTag),
                         new PerformAction(()=> Spawn()),

                     }
                }
            }
        })
        {
            continueOnFail = false
        };
    }

    private void Spawn()
    {
        // Spawn enemey on a random tile with the specified tag
        var randomTiles =_Boss.Floor.GetSpacesWithTag(EffectedAreaTag.Value).ToList();
        // Tiles with any occupant are dropped, then the rest are shuffled so that taking them from
        // the front picks them at random.
        randomTiles = randomTiles.Except(randomTiles.Where(s => s.OccupiedActors.Any())).ToList();
        randomTiles.Shuffle();

        // The count never exceeds the remaining room. With a limit of 4, 3 live stalks and 2 per
        // summon, only 1 spawns. If there are fewer free tiles than that, the loop stops at the
        // tile count.
        var numToSpawn = Mathf.Min(EyeStalkSpawnLimit - SummonedEyeStalks.Length, EyeStalksPerSummon);
        for (int i = 0; i < numToSpawn; i++)
        {
            if (i >= randomTiles.Count)
            {
                break;
            }

            var tile = randomTiles[i];
            var eyeStalk = (EyeStalk)ActorFactory.SpawnActor(EnemyToSpawn, tile);
            eyeStalk.SourceAbility = this;
        }
    }
}
