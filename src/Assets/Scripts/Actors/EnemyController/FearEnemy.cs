/*
 * Gives an enemy two moods, Idle and Enraged, switched by taking damage and shown through speed,
 * tint and scale. Each state's enter method sets BaseSpeed, refreshes modified stats and builds
 * that state's behavior tree, so a fresh tree is made on every entry rather than in Start. Idle
 * uses the fear shriek when the player is within its radius and otherwise approaches. Enraged
 * waits one turn, then repeatedly faces the player, cleaves in range and approaches. Death moves
 * to Dying, which plays the death sequence.
 */
namespace Assets.Scripts.Actors.EnemyController
{
    using MonsterLove.StateMachine;
    using System;
    using System.Collections;
    using UnityEngine;

    public class FearEnemy : GridEnemyController
    {
        enum State
        {
            Idle,
            Enraged,
            Dying
        }

        private StateMachine<State> _StateCtrl;

        public int NormalMovementSpeed = 2;
        public int EnragedMovementSpeed = 2;
        public float NormalScale = 1.0f;
        public float EnragedScale = 1.2f;
        private Task _IdleBehavor;
        private Task _EnragedBehavior;
        public Color NormalColor;
        public Color EnragedColor;
        public FearShriek FearAbility;
        public Cleave CleaveAbility;

        protected override void Start()
        {
            base.Start();

            this._StateCtrl = StateMachine<State>.Initialize(this);
            this._StateCtrl.ChangeState(State.Idle);
        }

        protected override void OnTakenDamage(int amount, Direction direction, DamageType type)
        {
            // Only positive damage taken while Idle enrages; later hits while Enraged or Dying do
            // not change state, and the state changes before the base handler runs.
            if (amount > 0 && this._StateCtrl.State == State.Idle)
            {
                this._StateCtrl.ChangeState(State.Enraged);
            }

            base.OnTakenDamage(amount, direction, type);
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

        #region Tasks

        /// <summary>
        /// Only the in-radius branch is set, using the ability's own Radius. Reset runs before the
        /// behavior on each pass, so the same ability task can run again.
        /// </summary>
        Task FearAttack()
        {
            return new Sequencer(new[]
            {
                new InRadius(this._CurrentTile, WorldBlackBoard.PlayerTile, this.FearAbility.Radius)
                {
                    TrueTask = new Sequencer(new Task[]
                    {
                        new PerformAction(() => this.FearAbility.AbilityBehavior.Reset()),
                        this.FearAbility.AbilityBehavior
                    }),
                }
            });
        }

        /// <summary>
        /// Same shape as FearAttack but gated on the cleave ability's Range, so the two abilities
        /// can reach different distances.
        /// </summary>
        Task CleaveAttack()
        {
            return new Sequencer(new[]
            {
                new InRadius(this._CurrentTile, WorldBlackBoard.PlayerTile, this.CleaveAbility.Range)
                {
                    TrueTask = new Sequencer(new Task[]
                    {
                        new PerformAction(() => this.CleaveAbility.AbilityBehavior.Reset()),
                        this.CleaveAbility.AbilityBehavior
                    }),
                }
            });
        }

        #endregion

        #region Idle
        void Idle_Enter()
        {
            BaseSpeed = NormalMovementSpeed;
            // Called after BaseSpeed changes so stats derived from it pick up the new value.
            UpdateModifiedStats();
            this._IdleBehavor = new Repeater(new Task[]
                   {
                        UniversalBehavior,
                        FearAttack(),
                        ApprochPlayerMovementBehavior

                  })
            {
                repeatForever = true,
                endOnFailure = false,
            };
            this.Animator.SetBaseColor(this.NormalColor);
            this.Animator.SetScale(this.NormalScale);
        }
        void Idle_Update()
        {
            _IdleBehavor.Update();
        }
        #endregion

        #region Enraged
        void Enraged_Enter()
        {
            BaseSpeed = EnragedMovementSpeed;
            UpdateModifiedStats();
            // The one-turn wait runs once per entry into Enraged, before the repeating tree
            // starts, which delays the first cleave after the enemy is provoked.
            _EnragedBehavior = new Sequencer(new Task[]
                {
                    new WaitTurns(1), // wait for player to play with it
                    new Repeater(new Task[]
                            {
                                UniversalBehavior,
                                new FaceTowardsTarget(this, WorldBlackBoard.Player),
                                CleaveAttack(),
                                ApprochPlayerMovementBehavior,
                        })
                    {
                        repeatForever = true,
                        endOnFailure = false,
                    }
                });
            this.Animator.SetBaseColor(this.EnragedColor);
            this.Animator.SetScale(this.EnragedScale);
        }

        void Enraged_Update()
        {
            _EnragedBehavior.Update();
        }
        #endregion

        #region Dying

        IEnumerator Dying_Enter()
        {
            yield return DeathSequence();
        }
        #endregion
    }
}
