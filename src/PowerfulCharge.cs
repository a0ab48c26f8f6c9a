/*
 * Slides the acting unit in its facing direction across every space a trace returns, up to 100,
 * using a DOTween path whose waypoints are the tiles' stand positions. At each waypoint the
 * actor's grid occupancy moves to the next tile, that tile is punched, and anyone already standing
 * there gets a damage-and-knockback coroutine. Tiles flagged ShouldRecalculateSlide rebuild the
 * path from the current tile, and PauseMovement and ResumeMovement let outside code halt and
 * restart it. ExecuteAbility waits for the slide and every knockback to end, then stuns the
 * charger for SelfStunDuration turns.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Charges (moves in an unstopable streight line) until edge of the map. 
/// Damages and knocks back all units in front of the powerful abomination.
/// </summary>
public class PowerfulCharge : Ability
{
    /// <summary>
    /// Holds targets whose knockback coroutine is still running; WaitForKnockbackedTargets keeps
    /// the ability open until this list is empty.
    /// </summary>
    private List<IGridActor> KnockedBackTargets = new List<IGridActor>();
	[SerializeField] bool _CompletedSlide;
    private TileBase _StartingTile;
    private Direction _Direction;
    private Queue<TileBase> _SlidePath;
    private Tween _SlideTween;
	public AnimationCurve SlideSpeedCurve;
    /// <summary>
    /// Counts the tiles entered during this charge and drives punch strength; it is reset at the
    /// start of each execution, not when the path is rebuilt.
    /// </summary>
    private int _DistanceSlid;
    public EffectFactory.DirectionalEffects ChargeStreakEffects;

    public ScreenEffectData OnHitEdgeScreenEffect;

    private bool _SlidePaused;
    public PlayerPropertyData Properties;
    public int TileTimeScale = 10;
    public float KnockbackDuration = .5f;
    public int SelfStunDuration = 1;

    private void SpawnDashTrail(Direction direction)
    {
        ChargeStreakEffects.Spawn(direction, Actor.ActorPosition).AttachTo(this.Actor.gameObject);
    }

    /// <summary>
    /// Previews the tiles the charge will cross using the same trace as ExecuteAbility; the preview
    /// is empty when the actor has no space.
    /// </summary>
    public override void UpdateEffectedTiles()
    {
        if (Actor.DominateSpace == null)
        {
            EffectedTiles = new TileBase[0];
            return;
        }

        var trace = Actor.DominateSpace.Trace(Actor.FacingDirection, true, 100, true);
        EffectedTiles = trace.HitSpaces;
    }

    /// <summary>
    /// Acts only after a PauseMovement, and builds a fresh tween from the actor's current tile
    /// rather than unpausing the old one.
    /// </summary>
    public void ResumeMovement()
    {
        if (_SlidePaused)
        {
            _SlidePaused = false;
            _SlideTween = ReCalculateSlide(Actor.FacingDirection);
        }
    }

    public void PauseMovement()
    {
        _SlidePaused = true;
        _SlideTween.Pause();
    }

    private void SlidePunchTile(TileBase tile, Direction direction)
    {
        // Strength is the base value times a curve evaluated at the number of tiles slid so far;
        // for example, strength 1 and a curve value of 1.5 at 4 tiles gives 1.5.
        var punchStr = Properties.TilePunchStrength * Properties.TilePunchScaleWithSlideDistance.Evaluate(_DistanceSlid);
        tile.Punch(direction.DirectionVector() + Properties.TilePunchOffet, punchStr, Properties.TilePunchDuration,
        Properties.TilePunchVibro, Properties.TilePunchElasticty, Properties.TilePunchEase);
    }

    protected override IEnumerator ExecuteAbility()
    {
        //if space is null quickly fail, prevents bugs in menu tutorialling
        if (Actor.DominateSpace == null)
        {
            yield break;
        }
        var trace = Actor.DominateSpace.Trace(Actor.FacingDirection, true, 100, true);
        EffectedTiles = trace.HitSpaces;

        // Reset before building the path, because ReCalculateSlide sets _CompletedSlide itself
        // when the trace is empty.
        _CompletedSlide = false;
        _DistanceSlid = 0;
        _SlideTween = ReCalculateSlide(Actor.FacingDirection);

        // A null tween means there is nothing to slide across, so the ability ends with no edge
        // effect and no stun.
        if (_SlideTween == null)
        {
            yield break;
        }

        // Set by the tween's OnComplete. A rebuild kills the old tween, which does not complete,
        // and the new tween sets the flag instead.
        yield return new WaitUntil(() => _CompletedSlide);

        if (OnHitEdgeScreenEffect != null)
        {
            OnHitEdgeScreenEffect.Play();
        }

        yield return WaitForKnockbackedTargets();

        // apply stun when powerful charge is done
        Actor.ApplyStatus<StunnedStatus>(this.gameObject, StatusDurationType.Turns, SelfStunDuration);
    }

    private Tween ReCalculateSlide(Direction direction)
    {
        // The running tween is killed first so that two tweens never move the actor at the same
        // time.
        if (_SlideTween != null)
        {
            _SlideTween.Kill();
        }

		_StartingTile = (TileBase)Actor.DominateSpace;

        _Direction = direction;
		var trace = _StartingTile.Trace(_Direction, true, 100, true);
		_SlidePath = new Queue<TileBase>();

        for (int i = 0; i < trace.HitSpaces.Length; i++)
		{
			var space = trace.HitSpaces[i];
			_SlidePath.Enqueue(space);
        }

        if (!_SlidePath.Any())
        {
            _CompletedSlide = true;
            return null;
        }

        // Spawn a trail between starting pos and ending pos
        SpawnDashTrail(_Direction);

        // animation
        float tilesPerSecond = _SlidePath.Count / (float) TileTimeScale;
        // Duration comes from a curve of path length divided by TileTimeScale; for example, 20
        // tiles with scale 10 evaluates the curve at 2.0, and the result is then scaled by the
        // enemy turn duration rate.
        float duration = SlideSpeedCurve.Evaluate(tilesPerSecond);
        duration *= TurnController.Instance.EnemyTurnDurationRate;
        
        // NextTileReached treats waypoint index 0 as the starting tile and dequeues one path tile
        // for every later index, which keeps grid occupancy in step with the movement.
        var tween = transform.DOPath(_SlidePath.Select(t => t.StandPosition).ToArray(), duration, PathType.Linear, PathMode.Full3D, 10)
			.OnWaypointChange(NextTileReached)
			.OnComplete(() => { _CompletedSlide = true; });
        return tween;
    }

    /// <summary>
    /// Moves the actor's grid occupancy with the tween: it leaves the old tile, knocks back the new
    /// tile's occupants, punches the tile, enters it and counts the distance. If the tile is the
    /// one the actor already holds, as at index 0, nothing happens.
    /// </summary>
    private void NextTileReached(int index)
    {
        var prevTile = (TileBase)Actor.DominateSpace;
        TileBase nextTile = index == 0 ? _StartingTile : _SlidePath.Dequeue();

        if (nextTile == prevTile)
        {
            return;
        }

        if (prevTile != null)
        {
            Actor.Leave(prevTile);
        }

		if (nextTile.OccupiedActors.Any())
        {
            // The occupant list is copied before looping because knockbacks change who occupies
            // the tile.
            foreach (var actor in nextTile.OccupiedActors.ToArray())
            {
                if ((ActorBase) actor == this.Actor)
                {
                    break;
                }

                StartCoroutine(KnockBackTarget(actor));
            }
        }

        // Read before entering the tile. When it is set and the slide is not paused, the path is
        // rebuilt from this tile along the actor's current facing.
        var pauseHere = nextTile.ShouldRecalculateSlide;

        SlidePunchTile(nextTile, Datatypes.Back(Actor.FacingDirection));

        Actor.Enter(nextTile);
        _DistanceSlid++;

        if (pauseHere)
        {
            if (!_SlidePaused)
            {
                _SlideTween = ReCalculateSlide(Actor.FacingDirection);
            }
        }
    }

    /// <summary>
    /// The damage finishes before the one-tile popup knockback starts, and the knockback pushes
    /// along Datatypes.Back of the charge direction.
    /// </summary>
    private IEnumerator KnockBackTarget(IGridActor actor)
    {
        KnockedBackTargets.AddIfUnique(actor);

        yield return actor.ApplyDamage(Actor.AttackPower, this.gameObject, _Direction, global::DamageType.Normal);
        yield return actor.ApplyKnockback(Datatypes.Back(_Direction), 1, KnockbackType.Popup, KnockbackDuration);

        KnockedBackTargets.SafeRemove(actor);
    }

    /// <summary>
    /// Polls once per frame until every knockback coroutine has removed its target.
    /// </summary>
    private IEnumerator WaitForKnockbackedTargets()
    {
        while (KnockedBackTargets.Any())
        {
            yield return new WaitForEndOfFrame();
        }
    }
}
