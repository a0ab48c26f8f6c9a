/*
 * Something that can be attacked. It has a stand position and a list of the actors occupying it,
 * and it takes damage and knockback as coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public interface IAttackable
{
    Vector3 StandPosition { get; }
    List<IGridActor> OccupiedActors { get; }

    IEnumerator ApplyDamage(int amount, object source, Direction direction = Direction.None, DamageType damageType = DamageType.Normal, System.Action<IGridActor> callback = null);
    IEnumerator ApplyKnockback(int knockbackPower, Direction direction, KnockbackType knockbackType = KnockbackType.Slide, float duration = 0.1f);
}
