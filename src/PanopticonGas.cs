/*
 * Gas attack the boss uses only when it has taken enough damage since its last use and the player
 * stands in the tagged gas area. Each run of the sequence first re-reads the tiles carrying
 * GasTag. If the checks pass, it shows a prep effect and telegraphs those tiles for one turn. It
 * then sprays: each attackable space takes Poison damage, and each tile gets a tinted confusion
 * gas status lasting GasLingerDuration turns.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;
using UnityEngine;

public class PanopticonGas : BossAbility
{
    [Header("Stats")]
    public int GasLingerDuration = 3;
    public int GasDamage = 2;
    public int RequiredDamageTakenThreshold = 3;
    [Header("Visuals")]
    public Transform SpawnAnchor;
    public EffectFactory.Effect PrepareEffect;
    public EffectFactory.Effect GasWaveEffect;
    private GameObject SpawnedPrepEffectInstance;
    public Color Tint;

    [Header("Tags")]
    public string GasTag;

    private NodeParameter<List<IOccupiable>> _GasEffectedSpaces = new NodeParameter<List<IOccupiable>>();

    /// <summary>
    /// All three checks must pass. IsTargetInEffectedArea reads _GasEffectedSpaces, so it relies on
    /// the GetTiles task placed before the IfTrue having filled the list on this run.
    /// </summary>
    public override bool CanPerformAbility()
    {
        return base.CanPerformAbility() && DamagedTakenThresholdMet() && IsTargetInEffectedArea(WorldBlackBoard.Player.Value);
    }

    private bool DamagedTakenThresholdMet()
    {
        // With the default threshold of 3, taking 2 damage since the last use fails and taking 3
        // or more passes.
        return RequiredDamageTakenThreshold <= DamageTakenSinceLastExecution;
    }

    private bool IsTargetInEffectedArea(IGridActor target)
    {
        return _GasEffectedSpaces.Value.Any(space => space.OccupiedActors.Contains(target));
    }

    public void StartPrepGasVisuals()
    {
        SpawnedPrepEffectInstance = PrepareEffect.Spawn(SpawnAnchor.position);
        if (SpawnedPrepEffectInstance != null)
        {
            SpawnedPrepEffectInstance.transform.SetParent(SpawnAnchor);
        }
    }

    public void StopPrepGasVisuals()
    {
        if (SpawnedPrepEffectInstance != null)
        {
            Destroy(SpawnedPrepEffectInstance);
        }
    }

    public override void Initialize(BlockBossController boss)
    {
        base.Initialize(boss);

        Sequence = new Sequencer(new Task[]
        {
            new GetTiles(_GasEffectedSpaces, _Boss.Floor, GasTag),
            new IfTrue(() => CanPerformAbility())
            {
                TrueTask = new Sequencer(new Task[]
                {
                    new PerformAction(() => OnAbilityExecuted()),
                    new PerformAction(() => StartPrepGasVisuals()),
                    new SetTileHighlight(_Boss, true, _GasEffectedSpaces, DamageType.Normal),
                    new WaitTurns(1),
                    new PerformAction(() => StopPrepGasVisuals()),
                    new SetTileHighlight(_Boss, false, _GasEffectedSpaces, DamageType.Normal),
                    new PerformCoroutine(GasTilesEffectedTiles)
                })
                {
                    continueOnFail = true
                }
            }
        })
        {
            continueOnFail = false
        };
    }

    IEnumerator GasTilesEffectedTiles()
    {
        GasWaveEffect.Spawn(_Boss.ActorPosition);
        AudioHelper.PlaySfx(Sfx.GasSpray);

        // Spaces are handled one at a time, and each damage coroutine is awaited before the next
        // space, so the gas status on a space is applied after that space's damage finishes.
        foreach (var space in _GasEffectedSpaces.Value)
        {
            if (space is IAttackable)
            {
                yield return ((IAttackable)space).ApplyDamage(GasDamage, this.gameObject, Direction.None, DamageType.Poison);
            }

            // A space can be both attackable and a tile, so it may receive both the damage and the
            // gas.
            if (space is TileBase)
            {
                var status = ((TileBase) space).ApplyTileStatus<ConfusionGasTileStatus>(this.gameObject,
                    StatusDurationType.Turns, GasLingerDuration);
                status.color = Tint;
            }
        }
    }
}
