/*
 * Defines a guard enemy whose shield blocks hits travelling in the reverse of its facing, meaning
 * hits at its front. Its repeating tree runs the shared behavior, then a melee attack when the
 * player is adjacent and already faced, then path movement toward the player. A blocked hit
 * becomes DamageType.Blocked. Unless the guard is already stunned, it is also knocked back one
 * tile and stunned for two turns before the base damage handling runs. Death moves to Dieing,
 * whose enter coroutine plays the death sequence.
 */
namespace Assets.Scripts.Actors.EnemyController
{
    using Assets.Scripts.Utilites;
    using MonsterLove.StateMachine;
    using System.Collections;
    using UnityEngine;

    public class ShieldEnemy : GridEnemyController
    {
        public enum ShieldGuardStates
        {
            Idle,
            Dieing,
        }

        private StateMachine<ShieldGuardStates> _StateCtrl;
        private Task _IdleBehavor;
        private Task _ClosingInBehavior;
        private Task _KnockedbackBehavior;
        public Ability MeleeAttack;

        [Header("Effects")]
        public float ShieldBlockCamShakeStr = 1.0f;
        public float ShieldBlockCamShakeDuration = 0.2f;
        public float ShieldBlockKnockbackDuration = 0.1f;

        protected override void Start()
        {
            base.Start();
            this.Init_IdleBehavior();
            this._StateCtrl = StateMachine<ShieldGuardStates>.Initialize(this);
            this._StateCtrl.ChangeState(ShieldGuardStates.Idle);
        }

        /// <summary>
        /// Any completed ability returns the guard to Idle.
        /// </summary>
        void OnAbilityCompleted(Ability ability)
        {
            this._StateCtrl.ChangeState(ShieldGuardStates.Idle);
        }

        #region Behaviors

        public override IEnumerator ApplyDamage(int amount, object source, Direction direction = Direction.None, DamageType damageType = DamageType.Normal)
        {
            // The block applies only while the melee ability is not running, so the guard can be
            // hurt during its own attack. Facing east, a hit with direction west is blocked.
            if (!MeleeAttack.PerformingAbility && direction == Datatypes.Back(FacingDirection))
            {
                damageType = DamageType.Blocked;
                if (!ActorStatusFactory.HasActorStatus<StunnedStatus>(this))
                {
                    // Knockback follows the hit direction by one tile over the short block
                    // duration, and the stun is applied only after it completes.
                    yield return ApplyKnockback(direction, 1, KnockbackType.Slide, ShieldBlockKnockbackDuration);
                    ActorStatusFactory.ApplyStatus<StunnedStatus>(this, gameObject, StatusDurationType.Turns, 2);
                }
            }

            yield return base.ApplyDamage(amount, source, direction, damageType);
        }

        protected override void PlayerBlockedEffects()
        {
            SetAnimationTrigger("block");
            AudioHelper.PlaySfx(GameInfo.SfxLibrary.PlayerHitInvulnerable);
            CameraShake.Play(ShieldBlockCamShakeDuration, ShieldBlockCamShakeStr);
            base.PlayerBlockedEffects();
        }

        public override void Death(object source)
        {
            base.Death(source);
            _StateCtrl.ChangeState(ShieldGuardStates.Dieing);
        }
        #endregion

        #region Behaviors
        /// <summary>
        /// The melee ability runs only when the player is within one tile and the guard already
        /// faces them; this tree does not turn the guard toward the player first.
        /// </summary>
        Task Attack()
        {
            return new Sequencer(new[]
            {
                new InRadius(_CurrentTile, WorldBlackBoard.PlayerTile, 1)
                {
                    TrueTask = new IsFacingTarget(this, WorldBlackBoard.PlayerTile)
                    {
                        TrueTask = new Sequencer(new Task[]
                        {
                            new PerformAction(() => this.MeleeAttack.AbilityBehavior.Reset()),
                            this.MeleeAttack.AbilityBehavior
                        }),
                    }
                }
            });
        }

        Task Move()
        {
            return new MoveAlongPath(this, WorldBlackBoard.PlayerTile, Speed, null, true);
        }
        #endregion


        #region Idle
        void Init_IdleBehavior()
        {
            _IdleBehavor = new Repeater(new Task[]
                   {
                        UniversalBehavior,
                        Attack(),
                        Move(),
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


        #region Dieing
        IEnumerator Dieing_Enter()
        {
            yield return DeathSequence();
        }

        public override bool IsDieing()
        {
            return _StateCtrl.IsOrWillBeState(ShieldGuardStates.Dieing);
        }
        #endregion
    }
}
