/*
 * A poison blob placed on the grid that counts down and then explodes. The explosion hits the
 * tiles GetTilesInRange(0, Range) returns around its space and leaves tinted confusion gas there
 * for SpawnedConfusionGasDuration turns. A MonsterLove state machine moves it through Idle,
 * Detonating and Dying, calling Detonating_Enter and Dying_Enter as those states are entered. Any
 * damage, a player already on its tile at start, or the countdown running out sets off the
 * detonation. A blob landing on a space that already holds another blob removes itself at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;
using MonsterLove.StateMachine;
using UnityEngine;
using Object = System.Object;

public class PoisonLobGoo : GridEnemyController
{
    public enum GooState
    {
        Idle,
        Detonating,
        Dying
    }

    public Color color;
    public EffectFactory.Effect DetonationEffect;
    public Detonate DetonationAbility;
    public int Duration;
    public int SpawnedConfusionGasDuration = 3;

    private List<TileBase> EffectedTiles = new List<TileBase>();
    private StateMachine<GooState> _StateMachine;
    private Task _DetonatingBehavior;

    /// <summary>
    /// Knockback never moves the blob, which keeps its stored tile list centred on where it landed.
    /// </summary>
    public override bool CanBeKnockedBack
    {
        get { return false; }
    }

    public override bool IsDieing()
    {
        return _StateMachine.IsOrWillBeState(GooState.Dying);
    }

    protected override void Start()
    {
        base.Start();
        _StateMachine = StateMachine<GooState>.Initialize(this);
        _StateMachine.ChangeState(GooState.Idle);

        // A blob dropped where another blob already sits goes straight to Dying without
        // telegraphing or exploding.
        var otherGoos = DominateSpace.OccupiedActors.Any(a => a is PoisonLobGoo && (PoisonLobGoo)a != this);
        if (otherGoos)
        {
            _StateMachine.ChangeState(GooState.Dying);
            return;
        }

        // The affected tiles are worked out once here; the detonation later hits this same list.
        EffectedTiles = GetEffectedSpaces();
        SetTileHighlights(true, EffectedTiles);

        // immediate detonate if player is in dominate tile
        var player = DominateSpace.OccupiedActors.Any(a => a is GridPlayerController);
        if (player)
        {
            _StateMachine.ChangeState(GooState.Detonating);
        }
    }

    private List<TileBase> GetEffectedSpaces()
    {
       return DominateSpace.GetTilesInRange(0, Range);
    }

    protected virtual void SetTileHighlights(bool value, List<TileBase> tiles)
    {
        if (tiles == null)
        {
            return;
        }

        foreach (var tile in tiles)
        {
            if (tile == null)
            {
                continue;
            }

            if (value)
            {
                var direction = Direction.None;
                tile.ShowTelegraph(this, DamageType.Poison, direction);
            }
            else
            {
                tile.HideTelegraph(this);
            }
        }
    }


    protected override void OnNewTurn(int turnNumber)
    {
        base.OnNewTurn(turnNumber);

        // Duration counts down on every turn, but only an Idle blob detonates. With Duration 2,
        // the first turn sees 2 and the second sees 1, and the third turn sees 0 and detonates.
        if (_StateMachine.State == GooState.Idle)
        {
            if (Duration <= 0)
            {
                _StateMachine.ChangeState(GooState.Detonating);
            }
        }

        Duration--;
    }

    public override IEnumerator ApplyDamage(int amount, Object source, Direction direction = Direction.None, DamageType damageType = DamageType.Normal)
    {
        // Any hit, of any amount or type, sets the blob off instead of reducing health, and the
        // coroutine ends at once.
        _StateMachine.ChangeState(GooState.Detonating);
        yield break;
    }

    /// <summary>
    /// Each tile's damage runs as its own coroutine, so all hits land together. The damage
    /// direction points from the blob's tile to each target tile. Afterward the telegraphs are
    /// removed and the blob is handed to Dying.
    /// </summary>
    void Detonating_Enter()
    {
        AudioHelper.PlaySfx(GameInfo.Instance.MainSfxLib.GooDetonate);

        foreach (var tile in EffectedTiles)
        {
            if (tile == null)
            {
                continue;
            }

            var direction = DominateSpace.GetDirectionTowards(tile);
            StartCoroutine(tile.ApplyDamage(AttackPower, this.gameObject, direction, DamageType.Normal));
            DetonationEffect.Spawn(tile.StandPosition);

            tile.ApplyTileStatus<ConfusionGasTileStatus>(this.gameObject, StatusDurationType.Turns, SpawnedConfusionGasDuration).color = color;
        }

        SetTileHighlights(false, EffectedTiles);
        _StateMachine.ChangeState(GooState.Dying);
        
    }

    /// <summary>
    /// Hides the graphic at once, then after 0.2 seconds leaves its grid spaces and destroys the
    /// object.
    /// </summary>
    IEnumerator Dying_Enter()
    {
        Graphic.gameObject.SetActive(false);

        yield return new WaitForSeconds(.2f);
        LeaveAll(true);
        Destroy(this.gameObject);
    }
}
