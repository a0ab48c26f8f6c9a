/*
 * Adds slide damage that grows with the distance slid. When a slide starts, it traces the facing
 * direction to see whether an attackable actor lies ahead. Only then does each tile entered
 * mid-slide raise the distance and select the highest MomentumLevel whose MinDistanceTraveled is
 * reached. The slide attack turns that level into DamageModifier. The level and the
 * empowered-slide visual are cleared on a new turn, after attacking, on removal and at floor end.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MomentumPerk : PerkBase
{
    [System.Serializable]
    public class MomentumLevel
    {
        public int ExtraDamage = 1;
        public int MinDistanceTraveled = 2;
    }

    int _Distance;
    bool _GoingToHitEnemy;

    MomentumLevel _Current;
    public MomentumLevel[] MomentumLevels;

    bool _Sliding;

    public override bool OnNewTurn(int turnNumber)
    {
        EndEffect();
        _Distance = 0;
        return false;
    }

    public override bool OnPlayerStartingSlide()
    {
        if (Player.DominateSpace != null)
        {
            Datatypes.TileHitTraceInfo traceInfo = Player.DominateSpace.Trace(Player.FacingDirection);
            _GoingToHitEnemy = traceInfo.HitActors.Any(a => a.CanBeAttacked);
        }
        else
        {
            _GoingToHitEnemy = false;
        }
        _Sliding = true;
        return false;
    }

    public override bool OnPlayerCompletedSlide()
    {
        _Distance = 0;
        _Sliding = false;
        return false;
    }

    public override bool OnPlayerEnterTile(TileBase tile)
    {
        if (!_Sliding)
        {
            return false;
        }
        UpdateMomentumLevel(++_Distance);
        return base.OnPlayerEnterTile(tile);
    }

    public override bool OnPlayerSlideAttack(int travelDistance, List<IOccupiable> attackedSpaces)
    {
        Logger.Debug($"PERK: {GetType().Name}, travel distance is {travelDistance}");
        if (_Current != null)
        {
            DamageModifier = _Current.ExtraDamage;
        }
        else
        {
            DamageModifier = 0;
        }
        _Distance = 0;
        return DamageModifier > 0;
    }

    public override bool OnPlayerDoneAttacking()
    {
        EndEffect();
        return false;
    }

    public override bool OnRemoved()
    {
        EndEffect();
        return false;
    }

    public override bool OnFloorCompleted(FloorInfo floor)
    {
        EndEffect();
        return false;
    }

    void EndEffect()
    {
        _Current = null;
        Player.EmpoweredSlideCtrl.End();
    }

    void UpdateMomentumLevel(int distanceSlid)
    {
        if (!_GoingToHitEnemy)
        {
            return;
        }
        MomentumLevel current = null;
        int currentIndex = -1;

        // With tiers at 2 and 4 tiles and 3 tiles slid, index 0 is selected. Under 2 tiles, the
        // result stays null with index -1.
        for (var i = 0; i < MomentumLevels.Length; i++)
        {
            if (MomentumLevels[i].MinDistanceTraveled > distanceSlid)
            {
                break;
            }
            current = MomentumLevels[i];
            currentIndex = i;
        }
        _Current = current;

        Player.EmpoweredSlideCtrl.SetLevel(currentIndex);
    }
}
