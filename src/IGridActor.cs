/*
 * An actor on the grid. It occupies spaces, faces a direction, carries statuses and belongs to a
 * floor. It takes damage and knockback as coroutines, enters and leaves spaces, and raises events
 * when it is dying and when it is killed. Traps ask it whether to skip their effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public interface IGridActor
{
    event OnActorKilledEventHandler OnActorKilled;
    event OnActorDieingEventHandler OnActorDieing;

    Transform transform { get; }
    GameObject gameObject { get; }
    bool Impassable { get; }
    bool IgnoreRangedAttacks { get; }
    bool CanBeAttacked { get; }
    bool CanBeKnockedBack { get; }
    bool Targeted { get; set; }
    bool Friendly { get; }
    Vector3 ActorPosition { get; }
    bool CanBeEffectedByStatuses { get; }
    bool CanBeTargeted { get; }
    int AttackPower { get; }
    bool CanBeTeleported { get; }
    Direction FacingDirection { get; set; }
    List<IOccupiable> OccupiedSpaces { get; }
    ActorStatus[] Statuses { get; }
    FloorInfo Floor { get; }
    IOccupiable DominateSpace { get; }

    /// <summary>
    /// DamageTrap checks this before hurting an actor and before stopping its slide.
    /// </summary>
    bool ShouldIgnoreGroundBaseTraps();
    void AnotherActorEnteredTile(IGridActor otherActor);
    float GetCurrentHealthPercent();
    bool BlocksMovement();
    /// <summary>
    /// Unlike IAttackable's ApplyDamage, this takes no callback; DamageTrap starts it as a
    /// coroutine.
    /// </summary>
    IEnumerator ApplyDamage(int amount, object source, Direction direction = Direction.None, DamageType damageType = DamageType.Normal);
    /// <summary>
    /// Takes direction before amount, the reverse of IAttackable.ApplyKnockback's order.
    /// </summary>
    IEnumerator ApplyKnockback(Direction direction, int amount, KnockbackType knockbackType, float duration, int stunDuration = 1);
    bool IsDieing();
    bool CanShareTile();
    void Enter(IEnumerable<IOccupiable> spaces, bool triggerEvents);
    void Leave(IEnumerable<IOccupiable> spaces, bool triggerEvents);
    void OnOccupiedSpaceTargeted();
    void OnOccupiedSpaceUnTargeted();
    /// <summary>
    /// DamageTrap passes itself here and skips the damage when this returns true.
    /// </summary>
    bool ShouldIgnoreTrapEffect(Trap trap);
    void Death(object source);
}
