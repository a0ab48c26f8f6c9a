/*
 * Defines an enemy that, when hurt by the player, swaps places with a randomly picked other enemy
 * on the floor. Start builds both behavior trees before the state machine is initialized and sent
 * to Idle, so Idle_Update has a tree to run from its first frame. In Idle a repeating tree runs
 * the shared universal behavior, then either turns toward a player within one tile and performs
 * the lunge ability, or approaches the player. Death moves the state machine to Dying, whose enter
 * coroutine plays the death sequence, and IsDieing reports that state so the teleport coroutines
 * stop early.
 */
namespace Assets.Scripts.Actors.EnemyController
{
    using Assets.Scripts.Utilites;
    using MonsterLove.StateMachine;
    using System.Collections;
    using System.Linq;
    using UnityEngine;

    public class DisplacerEnemy : GridEnemyController
    {
        enum State
        {
            Idle,
            Closingin,
            Dying
        }

        private StateMachine<State> _StateCtrl;

        private Task _IdleBehavor;
        private Task _ClosingInBehavior;
        public Ability LungAttackAbility;
        protected override void Start()
        {
            base.Start();
            this.Init_IdleBehavior();
            this.Init_ClosingInBehavior();
            // StateMachine.Initialize binds methods named after the State values, such as
            // Idle_Update and Dying_Enter, to this component by naming convention.
            this._StateCtrl = StateMachine<State>.Initialize(this);
            this._StateCtrl.ChangeState(State.Idle);
        }

        #region Death
        public override bool IsDieing()
        {
            // IsOrWillBeState also counts a transition to Dying that is still pending, so the
            // enemy reads as dying from the moment Death is called.
            return this._StateCtrl.IsOrWillBeState(State.Dying);
        }

        public override void Death(object source)
        {
            base.Death(source);
            this._StateCtrl.ChangeState(State.Dying);
        }
        #endregion
        #region Behavior

        public override IEnumerator ApplyDamage(int amount, object source, Direction direction = Direction.None, DamageType damageType = DamageType.Normal)
        {
            yield return base.ApplyDamage(amount, source, direction, damageType);
            // The base damage coroutine finishes first, so health is already reduced when checked;
            // the swap happens only for player hits that are not poison damage and that leave the
            // enemy alive.
            if (source is GridPlayerController && damageType != DamageType.Poison && HealthCtrl.HealthPoints.value > 0)
            {
                yield return this.TeleportSwap();
            }
        }

        IEnumerator DisplaceAway()
        {
            if (IsDieing())
            {
                yield break;
            }

            // When no valid random teleport spot exists, the move is skipped.
            var randomTile = this._CurrentTile.Value.GetValidRandomTeleportSpot(false);
            if (randomTile == null)
            {
                yield break;
            }
            yield return this.TeleportMove(randomTile, Direction.None, false, false, true,
                PortalController.TeleportTransitionStyle.normal);
        }

        public IEnumerator TeleportSwap()
        {
            if (IsDieing())
            {
                yield break;
            }

            // Candidates are all floor enemies that are not displacers, are alive and
            // teleportable, dominate a space, and are neither knocked back nor stunned.
            var closeEnemies = this.Floor.Enemies
            .Where(e => !(e is DisplacerEnemy)
                        && !e.IsDieing()
                        && e.CanBeTeleported
                        && e.DominateSpace != null
                        && !e.KnockedBack
                        && !ActorStatusFactory.HasActorStatus<StunnedStatus>(e)).ToList();

            if (closeEnemies.Any())
            {
                // Both tiles are read before either move starts, so the targets stay fixed. The
                // chosen enemy moves on its own coroutine to this enemy's tile, facing the reverse
                // of this enemy's facing, while this coroutine waits only for this enemy's own
                // move.
                var selectedEnemy = closeEnemies.PickRandom();
                var otherTile = (TileBase)selectedEnemy.DominateSpace;
                var ownTile = this._CurrentTile.Value;
                this.StartCoroutine(selectedEnemy.TeleportMove(ownTile, Datatypes.Back(this.FacingDirection), false, true, false,
                    PortalController.TeleportTransitionStyle.normal));
                yield return this.TeleportMove(otherTile, this.FacingDirection, true, true, true,
                    PortalController.TeleportTransitionStyle.normal);
            }
        }
        #endregion

        #region Idle
        /// <summary>
        /// Reset runs right before the ability behavior on each pass, so the same ability task
        /// object can run again every time the repeating tree reaches it.
        /// </summary>
        Task LungAttack()
        {
            return new Sequencer(new[]
            {
                new PerformAction(() => this.LungAttackAbility.AbilityBehavior.Reset()),
                this.LungAttackAbility.AbilityBehavior
            });
        }


        /// <summary>
        /// InRadius with radius 1 picks the face-and-lunge branch when the player tile is within
        /// one tile of the current tile, and the approach movement otherwise.
        /// </summary>
        void Init_IdleBehavior()
        {
            _IdleBehavor = new Repeater(new Task[]
                   {
                        UniversalBehavior,

                       new InRadius(_CurrentTile, WorldBlackBoard.PlayerTile, 1)
                        {
                            TrueTask = new Sequencer
                            {
                                children = new System.Collections.Generic.List<Task>
                                {
                                    new FaceTowardsTarget(this, WorldBlackBoard.Player),
                                    LungAttack()
                                }
                            },

                        FalseTask = ApprochPlayerMovementBehavior

                        }
                  })
            {
                repeatForever = true,
                endOnFailure = false,
            };
        }
        void Idle_Update()
        {
            _IdleBehavor.Update();
        }
        #endregion

        #region Closing in
        void Init_ClosingInBehavior()
        {
            // Runs fear and stun handling, then a path move toward the player tile, and finally
            // requests a return to Idle.
            _ClosingInBehavior = new Repeater(new Task[]
                    {
                      FearBehavior,
                      StunnedBehavior,
                      new MoveAlongPath(this, WorldBlackBoard.PlayerTile, Speed, null, false),
                      new PerformAction(() =>
                        {
                            _StateCtrl.ChangeState(State.Idle);
                        }),
                  })
            {
                repeatForever = true,
                endOnFailure = false,
            };
        }

        void Closingin_Update()
        {
            this._ClosingInBehavior.Update();
        }
        #endregion

        #region Dying
        /// <summary>
        /// As a coroutine, Dying_Enter lets the death sequence run across frames after the state
        /// change.
        /// </summary>
        IEnumerator Dying_Enter()
        {
            yield return DeathSequence();
        }
        #endregion
    }
}
