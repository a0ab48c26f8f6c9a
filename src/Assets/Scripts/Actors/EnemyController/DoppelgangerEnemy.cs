/*
 * Implements an enemy that mirrors the player's slide by dashing in the reverse of the player's
 * last move direction when the player starts sliding. StartingSlide traces the tiles ahead, queues
 * the ones it can enter and drives a DOTween path over their stand positions. Each waypoint
 * reached moves grid occupancy one tile forward and punches that tile. When the path runs out or
 * is blocked, the enemy enters SlideAttack if the next cell can be attacked, or otherwise
 * EndingSlide, which waits for the tween to stop before returning to Idle. _SlideTween, _SlidePath
 * and _ImportantTiles are shared by these states; Idle entry and AbortSlide clear them.
 */
namespace Assets.Scripts.Actors.EnemyController
{
    using Assets.Scripts.Actors;
    using Assets.Scripts.Utilites;
    using DG.Tweening;
    using MonsterLove.StateMachine;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class DoppelgangerEnemy : GridEnemyController
    {
        enum State
        {
            Idle,
            StartingSlide,
            Sliding,
            SlideAttack,
            EndingSlide,
            Dying,
        }

        [Header("Slide Attack")]
        public int TileTimeScale = 10;
        private TileBase _StartingTile;
        private Tween _SlideTween;
        private Datatypes.TileHitTraceInfo _SlideTrace;
        private int _DistanceSlid;

        public PlayerPropertyData Properties;
        public AnimationCurve SlideSpeedCurve;
        /// <summary>
        /// Holds the tiles still ahead in the current dash, in order. NextTileReached dequeues from
        /// the front and AbortSlide sets the queue to null, so every reader checks for null.
        /// </summary>
        private Queue<TileBase> _SlidePath = new Queue<TileBase>();
        /// <summary>
        /// Collects each tile added to a slide path. A tile is removed when it is reached, and
        /// Idle_Enter clears the list.
        /// </summary>
        private List<TileBase> _ImportantTiles = new List<TileBase>();
        private Direction _PrevMoveDirection;
        public EffectFactory.DirectionalEffects ChargeStreakEffects;


        private StateMachine<State> _StateCtrl;
        private Task _IdleBehavor;

        //Debug
        public string CurrentState;

        /// <summary>
        /// True while SlideAttack_Enter is running its attack; SlideAttack_Update leaves for
        /// EndingSlide once it turns false.
        /// </summary>
        private bool _attacking;

        protected override void Start()
        {
            base.Start();
            this.Init_IdleBehavior();
            this._StateCtrl = StateMachine<State>.Initialize(this);
            this._StateCtrl.ChangeState(State.Idle);

            // Subscribes only if a player exists at Start. OnDestroy unsubscribes under the same
            // check, so the player's event no longer calls into a destroyed enemy.
            if (GameInfo.Player != null)
            {
                GameInfo.Player.OnStartingSlide += this.OnPlayerStartingSlide;
            }
        }

        private void OnDestroy()
        {
            if (GameInfo.Player != null)
            {
                GameInfo.Player.OnStartingSlide -= this.OnPlayerStartingSlide;
            }
        }

        /// <summary>
        /// Stops any dash in motion and moves to EndingSlide, which waits for the tween to stop and
        /// then returns to Idle.
        /// </summary>
        public override void Interrupt()
        {
            base.Interrupt();
            this.AbortSlide();
            this.ForceEndTurn();
        }

        void SpawnDashTrail(Direction direction)
        {
            var go = this.ChargeStreakEffects.Spawn(direction, this.ActorPosition);
            go.AttachTo(this.gameObject);
        }

        void OnPlayerStartingSlide()
        {
            // Only an idle enemy, or one already switching to Idle, reacts, so a player slide
            // cannot restart a dash that is still running.
            if (this._StateCtrl.IsOrWillBeState(State.Idle))
            {
                this._StateCtrl.ChangeState(State.StartingSlide);
            }
        }

        #region Death
        public override bool IsDieing()
        {
            return this._StateCtrl.IsOrWillBeState(State.Dying);
        }

        public override void Death(object source)
        {
            base.Death(source);
            this._StateCtrl.ChangeState(State.Dying);
        }
        #endregion

        #region Slide
        public bool IsSlideing()
        {
            if (_StateCtrl.State == State.Sliding || _StateCtrl.State == State.SlideAttack)
            {
                return true;
            }
            return false;
        }

        void SlidePunchTile(TileBase tile, Direction direction)
        {
            // Punch strength grows with tiles slid so far, read from
            // TilePunchScaleWithSlideDistance at _DistanceSlid, which is 0 when the starting tile
            // is punched.
            var strength = this.Properties.TilePunchStrength *
                this.Properties.TilePunchScaleWithSlideDistance.Evaluate(this._DistanceSlid);
            tile.Punch(direction.DirectionVector() + this.Properties.TilePunchOffet,
                strength,
                this.Properties.TilePunchDuration,
                this.Properties.TilePunchVibro,
                this.Properties.TilePunchElasticty,
                this.Properties.TilePunchEase);
        }

        /// <summary>
        /// Recomputes the dash from the current tile in the current facing. ReCalculateSlide may
        /// itself switch to SlideAttack or EndingSlide and return null when no tile ahead can be
        /// entered.
        /// </summary>
        public override void ResumeMovement()
        {
            if (IsDieing())
            {
                return;
            }

            this.Animator.SetBool("dashing", true);
            this._SlideTween = ReCalculateSlide(FacingDirection);
        }
        #endregion

        #region Idle
        void Init_IdleBehavior()
        {
            _IdleBehavor = new Repeater(new Task[]
                   {
                        UniversalBehavior,
                        new WaitTurns(1),
                        new PerformAction(() => {
                            this._StateCtrl.ChangeState(State.StartingSlide);
                        })
                  })
            {
                repeatForever = true,
                endOnFailure = true,
            };
        }

        /// <summary>
        /// Kills any leftover tween and empties both tile collections. The null-conditional is
        /// needed because AbortSlide leaves _SlidePath null.
        /// </summary>
        void Idle_Enter()
        {
            CurrentState = "Idle";
            // reset moves list with no drift reference
            this._SlideTween.Kill();
            this._ImportantTiles.Clear();
            _SlidePath?.Clear();
        }

        void Idle_Update()
        {
        }
        #endregion

        #region StartingSlide
        public void ForceEndTurn()
        {
            this._StateCtrl.ChangeState(State.EndingSlide);
        }

        public void ResumeSlide()
        {

        }

        void StartingSlide_Enter()
        {
            CurrentState = "StartingSlide";

            // The dash runs opposite the player's previous move, so a player moving east makes
            // this enemy dash west. When that yields None, or the enemy is stunned, the turn ends
            // at once.
            var direction = GameInfo.Player.PrevMoveDirection.Back();

            if (direction == Direction.None || ActorStatusFactory.HasActorStatus<StunnedStatus>(this))
            {
                this._StateCtrl.ChangeState(State.EndingSlide);
                return;
            }

            this.FacingDirection = direction;

            this._DistanceSlid = 0;

            this._ImportantTiles = new List<TileBase>();

            // An enemy occupying no space does not slide and goes back to Idle.
            if (!this.OccupiedSpaces.Any())
            {
                this._StateCtrl.ChangeState(State.Idle);
                return;
            }

            this._SlideTween = ReCalculateSlide(this.FacingDirection);
        }

        /// <summary>
        /// Rebuilds the dash from the current tile. Traced tiles are queued until one cannot be
        /// entered; a tile that stops slides or asks for recalculation is included and ends the
        /// scan. An empty path leads to SlideAttack if the adjacent cell accepts an attack from
        /// this direction, otherwise to EndingSlide, with null returned either way. A non-empty
        /// path enters Sliding if needed and returns a linear path tween.
        /// </summary>
        Tween ReCalculateSlide(Direction direction)
        {
            // Killing a running tween first keeps two tweens from moving the transform at once
            // when a slide is recalculated mid-dash.
            if (this._SlideTween != null && this._SlideTween.IsPlaying())
            {
                this._SlideTween.Kill();
            }

            this._StartingTile = this._CurrentTile.Value;
            this.FacingDirection = direction;
            this._SlideTrace = this._StartingTile.Trace(this.FacingDirection, true, 100, false);
            this._SlidePath = new Queue<TileBase>();
            for (var i = 0; i < this._SlideTrace.HitSpaces.Length; i++)
            {
                var tile = this._SlideTrace.HitSpaces[i];
                if (!tile.CanMoveInto(this.FacingDirection))
                {
                    break;
                }

                this._ImportantTiles.Add(tile);
                this._SlidePath.Enqueue(tile);
                if (tile.ShouldStopPlayerSlide(this) || tile.ShouldRecalculateSlide)
                {
                    break;
                }
            }

            if (!this._SlidePath.Any())
            {

                if (this._StateCtrl.State != State.Sliding)
                {
                    this.Animator.SetTrigger("Zero Movement");
                }

                var cellInlane = this._StartingTile.GetCellInLane(this.FacingDirection);
                if (cellInlane != null && cellInlane.CanAttackInto(this.FacingDirection))
                {
                    this._StateCtrl.ChangeState(State.SlideAttack);
                    return null;
                }
                else
                {
                    this._StateCtrl.ChangeState(State.EndingSlide);
                    return null;
                }
            }
            else
            {
                if (this._StateCtrl.State != State.Sliding)
                {
                    this._StateCtrl.ChangeState(State.Sliding);
                }
            }

            // A 3-tile path with TileTimeScale 10 evaluates SlideSpeedCurve at 0.3, and the
            // curve's value is the tween duration in seconds.
            var startingTime = this._SlidePath.Count / (float)this.TileTimeScale;
            var timeScale = this.SlideSpeedCurve.Evaluate(startingTime);
            // OnWaypointChange calls NextTileReached as each waypoint is reached, keeping grid
            // occupancy in step with the visible movement.
            return transform.DOPath(this._SlidePath.Select(t => t.StandPosition).ToArray(), timeScale, PathType.Linear, PathMode.Full3D)
                .OnWaypointChange(NextTileReached);
        }

        void StartingSlide_Exit()
        {
        }

        /// <summary>
        /// Nulls the queue and kills the tween, then moves the transform to the current tile's
        /// stand position over 0.01 seconds, so a dash cut short does not leave the model between
        /// tiles.
        /// </summary>
        public void AbortSlide()
        {
            this._SlidePath = null;
            this._SlideTween.Kill();
            if (this._CurrentTile != null)
            {
                transform.DOMove(this._CurrentTile.Value.StandPosition, 0.01f);
            }
            this.Animator.SetBool("dashing", false);
        }
        #endregion

        #region Slidding
        /// <summary>
        /// The starting tile is punched backward as the dash begins. Sliding is only entered from
        /// ReCalculateSlide, after _StartingTile has been set.
        /// </summary>
        void Sliding_Enter()
        {
            SpawnDashTrail(this.FacingDirection);
            SlidePunchTile(this._StartingTile, this.FacingDirection.Back());


            CurrentState = "Sliding";
            AudioHelper.PlaySfx(GameInfo.SfxLibrary.PlayerSlide);
            this.Animator.SetTrigger("Start Dash");
            this.Animator.SetBool("dashing", true);
        }

        private void NextTileReached(int index)
        {
            // Waypoint callbacks can still arrive after AbortSlide has nulled the queue, or after
            // it has been emptied; those are ignored.
            if (this._SlidePath == null || !this._SlidePath.Any())
            {
                return;
            }

            var tile = this._SlidePath.Peek();

            // Occupancy moves only when the front tile is not already the current one and can
            // still be entered from this direction; otherwise the tile stays queued.
            if (tile != this._CurrentTile.Value && tile.CanMoveInto(this.FacingDirection))
            {
                if (this._CurrentTile != null)
                {
                    this.Leave(this._CurrentTile.Value, true);
                }

                SlidePunchTile(tile, this.FacingDirection.Back());

                this.Enter(tile, true);

                this._DistanceSlid++;
                this._SlidePath?.Dequeue();

                // A tile that stops slides ends the dash right after the enemy enters it, skipping
                // the lookahead below.
                if (tile.ShouldStopPlayerSlide(this))
                {
                    OnSlideStop();
                    return;
                }

                // Restarts the tween with a fresh path from the newly entered tile.
                if (tile.ShouldRecalculateSlide)
                {
                    this._SlideTween = ReCalculateSlide(this.FacingDirection);
                }
            }

            this._ImportantTiles.SafeRemove(tile);
            if (this._CurrentTile == null)
            {
                return;
            }

            // Checking the tile one step ahead after each waypoint stops the dash as soon as the
            // way forward is gone, even if queued tiles remain.
            var pendingTile = this._CurrentTile.Value.GetTileInLane(this.FacingDirection);
            if (pendingTile == null || !pendingTile.CanMoveInto(this.FacingDirection))
            {
                OnSlideStop();
            }
        }

        /// <summary>
        /// Aborts the tween, then picks the next state from what lies ahead. With no tile, an
        /// attackable cell in the lane gives SlideAttack and anything else gives EndingSlide. With
        /// a tile, an attackable one gives SlideAttack and one that cannot be entered gives
        /// EndingSlide; otherwise the state is left unchanged.
        /// </summary>
        void OnSlideStop()
        {
            AbortSlide();
            var pendingTile = this._CurrentTile.Value.GetTileInLane(this.FacingDirection);
            if (pendingTile == null)
            {
                var emptyCell = this._CurrentTile.Value.Cell.GetCellInlane(this.FacingDirection);
                if (emptyCell != null && emptyCell.CanAttackInto(this.FacingDirection))
                {
                    this._StateCtrl.ChangeState(State.SlideAttack);
                }
                else
                {
                    this._StateCtrl.ChangeState(State.EndingSlide);
                }
            }
            else if (pendingTile != null)
            {
                if (pendingTile.CanAttackInto(this.FacingDirection))
                {
                    this._StateCtrl.ChangeState(State.SlideAttack);
                }
                else if (!pendingTile.CanMoveInto(this.FacingDirection))
                {
                    this._StateCtrl.ChangeState(State.EndingSlide);
                }
            }
            else
            {
                this._StateCtrl.ChangeState(State.EndingSlide);
            }
        }

        /// <summary>
        /// Leaving Sliding always aborts the dash. NextState shows whether the exit leads into an
        /// attack, which decides the animator trigger.
        /// </summary>
        void Sliding_Exit()
        {
            AbortSlide();
            if (this._StateCtrl.NextState == State.SlideAttack)
            {
                this.Animator.SetTrigger("End Dash Attack");
            }
            else
            {
                this.Animator.SetTrigger("End Dash");
            }
        }

        void Sliding_Update()
        {
            // Also ends the slide when the queue has been emptied or nulled without OnSlideStop
            // choosing a state.
            if (this._SlidePath == null || !this._SlidePath.Any())
            {
                this._StateCtrl.ChangeState(State.EndingSlide);
            }
        }
        #endregion

        #region Slide Attack
        IEnumerator SlideAttack_Enter()
        {
            // A stunned enemy skips the attack and goes straight back to Idle.
            if (ActorStatusFactory.HasActorStatus<StunnedStatus>(this))
            {
                this._StateCtrl.ChangeState(State.Idle);
                yield break;
            }

            CurrentState = "SlideAttack";
            this.Animator.SetBool("HasTarget", true);
            IAttackable target = this._CurrentTile.Value.Cell.GetCellInlane(this.FacingDirection);
            if (target == null)
            {
                target = this._CurrentTile.Value.Cell.GetCellInlane(this.FacingDirection);
            }
            this._attacking = true;
            if (target != null)
            {
                yield return AttackLate(target);
            }

            this._attacking = false;
        }

        /// <summary>
        /// Waits for the player's slide to finish before applying damage, and deals none if this
        /// enemy started dying during the wait.
        /// </summary>
        IEnumerator AttackLate(IAttackable attackable)
        {
            yield return new WaitForPlayerFinishSlide();
            if (!IsDieing())
            {
                yield return attackable.ApplyDamage(AttackPower, this.gameObject, FacingDirection);
            }
        }

        void SlideAttack_Exit()
        {
            this.Animator.SetBool("HasTarget", false);
        }

        void SlideAttack_Update()
        {
            if (!this._attacking)
            {
                this._StateCtrl.ChangeState(State.EndingSlide);
            }
        }
        #endregion

        #region Ending
        IEnumerator EndingSlide_Enter()
        {
            this.Animator.SetBool("dashing", false);
            CurrentState = "EndingSlide";
            // Idle is entered only once there is no tween or it has stopped playing, so the next
            // dash never starts while the model is still moving.
            yield return new WaitUntil(() => this._SlideTween == null || !this._SlideTween.IsPlaying());

            this._StateCtrl.ChangeState(State.Idle);
        }
        #endregion

        #region Dying
        IEnumerator Dying_Enter()
        {
            // Interrupt runs first to abort any dash before the death sequence plays.
            this.Interrupt();
            yield return DeathSequence();
        }
        #endregion
    }
}
