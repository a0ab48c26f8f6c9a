/*
 * Brings the submerged boss up through the floor over two turns. It telegraphs the tiles with
 * SurfacingTilesTag for one turn, then damages them, breaks them upward with a shockwave, and
 * shows the boss and its health bar. Next it raises the tentacles, each with gas at its position,
 * and finally marks those tiles as occupied by the boss.
 */
using System.Collections.Generic;

public class PanopticonSurface : BossAbility
{
    public ShockwaveData SurfaceShockWaveData;
    public ActorAnimationController[] Tentacles;
    public string SurfacingTilesTag;
    private NodeParameter<List<IOccupiable>> _EffectedSpaces = new NodeParameter<List<IOccupiable>>();

    public override void Initialize(BlockBossController boss)
    {
        base.Initialize(boss);
        // Tentacles are taken from the boss controller, replacing any inspector value; the cast
        // requires the boss to be a PanopticonBossController.
        Tentacles = ((PanopticonBossController) _Boss).Tentacles;

        Sequence = new Sequencer(new Task[]
        {

            new IfTrue(() => CanPerformAbility())
            {
                TrueTask = new Sequencer(new Task[]
                {
                    new PerformAction(() => OnAbilityExecuted()),

                    new GetTiles(_EffectedSpaces, _Boss.Floor, SurfacingTilesTag),
                    new SetTileHighlight(_Boss, true, _EffectedSpaces, DamageType.Normal),
                    new WaitTurns(1),
                    new SetTileHighlight(_Boss, false, _EffectedSpaces, DamageType.Normal),
                    new AttackTiles(_Boss, _EffectedSpaces, DamageType.Normal),
                    new PerformAction(()=> Surface()),
                    new SetOccupied(_Boss, true, true, _EffectedSpaces)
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

    /// <summary>
    /// Runs after AttackTiles, so actors on the tiles are hit before the tiles break; SetOccupied
    /// runs after it to place the boss on the broken tiles.
    /// </summary>
    private void Surface()
    {
        AudioHelper.PlaySfx(Sfx.Tiles_Breaking);
        SurfaceShockWaveData.Play(_EffectedSpaces.Value);
        foreach (var tile in _EffectedSpaces.Value)
        {
            if (tile is TileBase)
            {
                ((TileBase)tile).Break(TileBreakStyle.FlyUp);
            }
        }

        _Boss.SpawnHealthBar();
        _Boss.SetVisable(true);
        _AnimationCtrl.SetBool("Surfaced", true);

        var panopBoss = (PanopticonBossController) _Boss;
        // Each tentacle gets the same Surfaced flag as the body and a gas cloud at its own
        // position.
        foreach (var tentacle in Tentacles)
        {
            tentacle.SetBool("Surfaced", true);
            panopBoss.SpawnGas(tentacle.transform.position);
        }
    }
}
