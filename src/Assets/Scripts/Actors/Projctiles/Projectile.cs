/*
 * Provides the base for thrown actors that arc from a start position to a target space, hit it
 * through a subclass's CollideWithTile and then destroy themselves. Init records the start and
 * current positions and runs the travel coroutine, and Update turns the object each frame to face
 * its direction of motion in the XY plane.
 */
namespace Assets.Scripts.Actors.Projctiles
{
    using Assets.Scripts.Actors;
    using Assets.Scripts.Actors.EnemyController;
    using DG.Tweening;
    using System.Collections;
    using System.Linq;
    using UnityEngine;

    public abstract class Projectile : ActorBase
    {
        public BlockBossController Boss;
        public Vector3 HitTargetOffset;
        protected Vector3 _lastPos;
        protected Vector3 _StartPos;
        public float ImpactOffsetTime = 0.2f;
        [Range(0.01f, 2f)]
        public float ThrowHeightCoef = 0.25f;
        public float Speed = 2f;
        public float Radius = 1f;
        public float TimeBeforeProjectileDespawn;
        public float DespawnProjectileTime;
        public Ease TravelEase;
        public GameObject Source;
        [HideInInspector]
        public TileBase TargetTile;

        public override bool CanBeAttacked => false;

        public override bool IsDieing()
        {
            return false;
        }

        public override bool CanBeKnockedBack => false;

        public virtual IEnumerator Init(IOccupiable target, Vector3 startPos)
        {
            this._StartPos = startPos;
            this._lastPos = this.transform.position;
            yield return this.ProjectileTravel(target);
        }

        protected abstract IEnumerator CollideWithTile(IOccupiable tile);


        protected virtual IEnumerator ProjectileTravel(IOccupiable tile)
        {
            // The aim point is raised by HitTargetOffset only when actors occupy the target space.
            var vfxPos = tile.OccupiedActors.Any() ? tile.StandPosition + this.HitTargetOffset : tile.StandPosition;
            // travel from point a to be
            var distance = Vector3.Distance(vfxPos, this._StartPos);
            // With Speed 2 and a 6-unit throw, travel takes 3 seconds and, at the default
            // ThrowHeightCoef 0.25, the arc is 1.5 units high.
            var travelTime = distance / this.Speed;
            this.transform.DOJump(vfxPos, this.ThrowHeightCoef * distance, 1, travelTime).SetEase(this.TravelEase);

            // Collision fires ImpactOffsetTime before the jump ends, and the object is destroyed
            // once that remaining time has passed.
            yield return new WaitForSeconds(travelTime - this.ImpactOffsetTime);
            yield return this.CollideWithTile(tile);
            yield return new WaitForSeconds(this.ImpactOffsetTime);
            Object.Destroy(this.gameObject);
        }

        public void Update()
        {
            this.UpdateRotation();
        }

        void UpdateRotation()
        {
            // When the object has not moved since the last check, the previous rotation is kept
            // instead of taking Atan2 of a zero offset.
            if (this._lastPos == this.transform.position)
            {
                return;
            }

            var dx = this.transform.position.x - this._lastPos.x;
            var dy = this.transform.position.y - this._lastPos.y;
            var angle = Mathf.Atan2(dy, dx) * Mathf.Rad2Deg;
            this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
            this._lastPos = this.transform.position;
        }

    }
}
