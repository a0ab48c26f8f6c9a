/*
 * Defines a stationary crystal enemy that cannot be teleported and whose own death sequence turns
 * its tile into a portal. On death it reports the kill, releases its spaces, blocks enemy movement
 * on the death tile for two turns, broadcasts a dying message and plays the explosion. After a
 * tenth of a second it applies a permanent portal status to the tile and then kills itself.
 */
namespace Assets.Scripts.Actors.EnemyController
{
    using Assets.Scripts.Actors;
    using Assets.Scripts.Utilites;
    using MonsterLove.StateMachine;
    using System.Collections;
    using UnityEngine;

    public class LichCrystalStand : GridEnemyController
    {
        public enum States
        {
            Idle,
            Dying
        }

        private StateMachine<States> _StateCtrl;

        public EffectFactory.Effect ExplosionEffect;

        /// <summary>
        /// Returning false keeps it out of teleport-based moves, such as the displacer enemy's swap
        /// candidates.
        /// </summary>
        public override bool CanBeTeleported => false;

        protected override void Start()
        {
            base.Start();

            this._StateCtrl = StateMachine<States>.Initialize(this);
            this._StateCtrl.ChangeState(States.Idle);
        }

        public override bool IsDieing()
        {
            return this._StateCtrl.IsOrWillBeState(States.Dying);
        }

        public override void Death(object source)
        {
            base.Death(source);
            this._StateCtrl.ChangeState(States.Dying);
        }

        /// <summary>
        /// Virtual, so subclasses can change what is left on the death tile.
        /// </summary>
        protected virtual void SpawnPortal(TileBase tile)
        {
            tile.ApplyTileStatus<LichPortalTileStatis>(null, StatusDurationType.Forever, duration: 1);

        }
        private IEnumerator Dying_Enter()
        {
            yield return DeathSequence();
        }

        protected override IEnumerator DeathSequence()
        {
            // The tile is read before LeaveAll releases the spaces, preferring the dominated space
            // and falling back to the last one.
            var tile = DominateSpace ?? LastSpace;
            var deathTile = (TileBase)tile;
            // send message to any boss tracking these things
            EnemyKilledStateTracking();
            LeaveAll();
            deathTile.ApplyTileStatus<BlockedEnemyMovementTileStatus>(null, StatusDurationType.Turns, duration: 2);

            // send dying message
            MessageController.SendMessage("gridActorDying", this);

            // death animation
            AudioHelper.PlaySfx(Sfx.DebrisBreak);
            ExplosionEffect.Spawn(deathTile.StandPosition);

            yield return new WaitForSeconds(0.1f);
            SpawnPortal(deathTile);
            Kill();
        }

    }
}
