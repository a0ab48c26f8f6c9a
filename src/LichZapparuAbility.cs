/*
 * Drives the lich's zap. After a turn of casting it picks a random direction. For each zap it
 * turns that direction right, takes the lane through the player's space in that direction and
 * sends two gems to the lane's ends; it then highlights the lane for a turn, attacks it and draws
 * a beam between the gems. The zap count equals the power level, and a level of zero or less
 * disables the ability.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Utilites;
using UnityEngine;
using System.Linq;

public class LichZapparuAbility : LichBossAbility
{
    public LichZapBeamEffect ZapEffect;
    /// <summary>
    /// The two gems returned for the current zap; PlayEffect draws the beam from the first gem to
    /// the second.
    /// </summary>
    private List<LichGem> _EffectedGems;
    public int NumberOfZaps = 1;
    public int RecoverTurns = 1;
    public NodeParameter<Direction> FireDirection = new NodeParameter<Direction>();
    public NodeParameter<List<IOccupiable>> ZapEffectedSpaces = new NodeParameter<List<IOccupiable>>();
    public float ZapEffectDuration = 0.1f;
    public string ZapAnimationBool = "Zap";
    public int CurrentPowerLevel;

    public override bool CanPerformAbility()
    {
        // A power level of zero, the default, keeps the ability idle.
        return CurrentPowerLevel > 0 && base.CanPerformAbility();
    }

    public override void Initialize(BlockBossController boss)
    {
        base.Initialize(boss);

        Sequence = new Sequencer(
            new IfTrue(CanPerformAbility)
            {
                TrueTask = new Sequencer(
                    new PerformAction(ActivateGems),
                    new PerformAction(StartCasting),
                    new WaitTurns(1),
                    new PerformAction(() => AnimationCtrl.SetBool(ZapAnimationBool, true)),
                    new PerformAction(() => FireDirection.Value = Datatypes.RandomDirection()),
                    new Loop(
                        new Sequencer(
                            new PerformAction(
                                () =>
                                {
                                    FireDirection.Value = FireDirection.Value.Right();
                                    ZapEffectedSpaces.Value = GetEffectedZapArea(WorldBlackBoard.PlayerSpace.Value, FireDirection.Value);
                                    UpdateGemsForAttack();
                                }
                                ),
                            new SetTileHighlight(_Boss, true, ZapEffectedSpaces),
                            new WaitTurns(1),
                            new SetTileHighlight(_Boss, false, ZapEffectedSpaces),
                            new AttackTiles(_Boss, ZapEffectedSpaces),
                            new PerformCoroutine(PlayEffect)
                            )
                        )
                    {
                        // NumberOfLoops takes the value of NumberOfZaps when the sequence is
                        // built, which is why InitForPowerLevel rebuilds the sequence after
                        // changing NumberOfZaps.
                        NumberOfLoops = NumberOfZaps
                    },
                    new PerformAction(() => AnimationCtrl.SetBool(ZapAnimationBool, false)),
                    new PerformAction(ResetGems),
                    new PerformAction(OnAbilityExecuted),
                    new PerformAction(StopCasting),
                    new WaitTurns(RecoveryTurns)
                    )
                {
                    continueOnFail = true
                }
            })
        {
            continueOnFail = false
        };
    }

    private List<IOccupiable> GetEffectedZapArea(IOccupiable space, Direction direction)
    {
        return space.GetTilesInLane(direction);
    }

    protected void UpdateGemsForAttack()
    {
        var tiles = ZapEffectedSpaces.Value;
        var direction = FireDirection.Value;
        // The lane endpoints start at the left-most and right-most spaces. For the four diagonals
        // each end then moves one space along the lane: the left end goes in the firing direction
        // for the eastern diagonals and against it for the western ones, and the right end goes
        // the other way. Other directions keep the raw endpoints.
        IOccupiable source = tiles.GetLeftMostSpace();
        IOccupiable target = tiles.GetRightMostSpace();

        switch (direction)
        {
            case Direction.NorthEast:
                source = source.GetSpaceInlane(direction, 1);
                target = target.GetSpaceInlane(direction.Back(), 1);
                break;
            case Direction.NorthWest:
                source = source.GetSpaceInlane(direction.Back(), 1);
                target = target.GetSpaceInlane(direction, 1);
                break;
            case Direction.SouthEast:
                source = source.GetSpaceInlane(direction, 1);
                target = target.GetSpaceInlane(direction.Back(), 1);
                break;
            case Direction.SouthWest:
                source = source.GetSpaceInlane(direction.Back(), 1);
                target = target.GetSpaceInlane(direction, 1);
                break;
        }
        if (GemCtrl != null)
        {
            _EffectedGems = LichBoss.GemCtrl.SendOutGems(new List<IOccupiable>() { source, target }, Vector3.zero);
        }

    }

    private IEnumerator PlayEffect()
    {
        AudioHelper.PlaySfx(Sfx.Zap);
        yield return ZapEffect.PlayZap(_EffectedGems[0].transform, _EffectedGems[1].transform, ZapEffectDuration);
        yield return new WaitForSeconds(.1f);
    }

    public override void InitForPowerLevel(int level)
    {
        CurrentPowerLevel = level;
        if (CurrentPowerLevel > 0)
        {
            // With a level above zero this equals the level, so level 3 gives three zaps.
            NumberOfZaps = Mathf.Max(1, CurrentPowerLevel);

            Initialize(_Boss);

            // The recovery length comes from RecoverTurns, not from the level.
            RecoveryTurns.Value = RecoverTurns;
        }
    }

}
