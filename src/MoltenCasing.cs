/*
 * An enemy casing that turns into a new enemy when slammed and explodes when hit by any other
 * damage. A state machine drives it. Slam damage enters Forging, which waits a turn, spawns a
 * random type from EnemySpawnTypes on the casing's space while Boss is alive, and then moves to
 * Dieing. Dieing frees the space, plays the detonation effect and destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Utilites;
using MonsterLove.StateMachine;
using UnityEngine;
using Random = UnityEngine.Random;

public class MoltenCasing : GridEnemyController
    {
        public enum MoltenCasingStates
        {
            Idle,
            Forging,
            Dieing
        }

        public BlockBossController Boss;

        public EffectFactory.Effect DetonationEffect;
        
        private StateMachine<MoltenCasingStates> _StateMachine;

        public List<EnemyTypeData> EnemySpawnTypes;

        public override bool CanBeTeleported => false;
        public override bool CanBeKnockedBack => false;

        public override bool IsDieing()
        {
            // Also true while a change to Dieing is pending.
            return _StateMachine.IsOrWillBeState(MoltenCasingStates.Dieing);
        }

        public override void Initialize(IOccupiable space, Action<Transform> actorEntrance = null)
        {
            // The casing starts in Idle, where its state methods do nothing.
            _StateMachine = StateMachine<MoltenCasingStates>.Initialize(this);
            _StateMachine.ChangeState(MoltenCasingStates.Idle);
            base.Initialize(space, actorEntrance);
        }

        public override IEnumerator ApplyDamage(int amount, object source, Direction direction = Direction.None, DamageType damageType = DamageType.Normal)
        {
            switch (damageType)
            {
                // Slam damage is not counted as a hit; it only starts forging.
                case DamageType.Slam:
                    _StateMachine.ChangeState(MoltenCasingStates.Forging);
                    break;
                default:
                    // Any other damage type counts as a hit and sends the casing straight to
                    // Dieing.
                    AudioHelper.PlaySfx(GameInfo.SfxLibrary.HitNormal);
                    OnTakenDamage(amount, direction, damageType);
                    _StateMachine.ChangeState(MoltenCasingStates.Dieing);
                    break;
            }

            yield break;
        }

        public override void Death(object source)
        {
            base.Death(source);
            _StateMachine.ChangeState(MoltenCasingStates.Dieing);
        }
        
        public override bool BlocksMovement()
        {
            return true;
        }

        #region StateMachine

        private void Idle_Enter()
        {
            
        }

        private void Idle_Exit()
        {
            
        }

        private void Idle_Update()
        {
            
        }

        IEnumerator Forging_Enter()
        {
            // Give the player some time to react.
            yield return new WaitForTurns(1);
            // Choose one at random.
            EnemyTypeData type = EnemySpawnTypes.PickRandom();

            // If the boss is missing or dying, nothing is spawned, but the casing still dies.
            if (Boss != null && !Boss.IsDieing())
            {
                // Spawn the creature we are forging on our current space.
                ActorFactory.SpawnActor(type, (TileBase) DominateSpace);
            }
            DominateSpace.Leave(this);
            // Here we want the casing to die, leaving the space we spawned on free for the spawned creature.
            _StateMachine.ChangeState(MoltenCasingStates.Dieing);
        }

        IEnumerator Dieing_Enter()
        {
            DominateSpace.Leave(this);
            EffectExtensions.Spawn(DetonationEffect,transform.position);
            // The graphic is hidden at once so the detonation effect shows in its place, and the
            // object is destroyed 0.2 seconds later.
            Graphic.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.2f);
            Destroy(gameObject);
        }
        #endregion
    }
