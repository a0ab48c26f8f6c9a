/*
 * Extension methods that add or look up status components on grid actors and tiles. Applying a
 * status first removes any existing one of that type, then adds a new component and sets its
 * duration type, duration and source before its Start runs. Lookups go through Statuses(), which
 * yields an empty array for a null actor.
 */
using System.Linq;
using UnityEngine;

public static class ActorStatusFactory
{
    /// <summary>
    /// Only this overload checks CanBeEffectedByStatuses and matches the old status by exact type.
    /// The result is null when the type is not a PotionStatus.
    /// </summary>
    public static PotionStatus ApplyStatus(this IGridActor actor, System.Type potionStatusType, object source, StatusDurationType durationType, int duration = 1)
    {
        if (actor.CanBeEffectedByStatuses == false) { return null; }

        PotionStatus oldStatus;
        if (actor.TryToGetPostionStatus(out oldStatus, potionStatusType))
        {
            oldStatus.RemoveStatus();
        }

        var effect = actor.gameObject.AddComponent(potionStatusType) as PotionStatus;

        if (effect != null)
        {
            effect.DurationType = durationType;
            effect.DurationLeft = duration;
            effect.Source = source;
        }

        return effect;
    }

    /// <summary>
    /// Matches the old status with "is T", so a subclass of T also counts. The old component is
    /// destroyed only at frame end, so both briefly coexist.
    /// </summary>
    public static T ApplyStatus<T>(this IGridActor actor, object source, StatusDurationType durationType, int duration = 1) where T : ActorStatus
    {
        T oldStatus;
        if (actor.TryToGetActorStatus<T>(out oldStatus))
        {
            oldStatus.RemoveStatus();
        }

        T effect = actor.gameObject.AddComponent<T>();
        if (effect != null)
        {
            effect.DurationType = durationType;
            effect.DurationLeft = duration;
            effect.Source = source;
        }

        return effect;
    }

    /// <summary>
    /// Applies to every actor on the tile at call time, and each one replaces its own old status.
    /// </summary>
    public static void ApplyStatus<T>(this TileBase tile, GameObject source, StatusDurationType durationType, int duration = 1) where T : ActorStatus
    {
        foreach (var actor in tile.OccupiedActors)
        {
            ApplyStatus<T>(actor, source, durationType, duration);
        }
    }

    public static void Remove(this ActorStatus[] statuses)
    {
        foreach (var status in statuses)
        {
            status.RemoveStatus();
        }
    }

    public static ActorStatus[] Statuses(this IGridActor actor)
    {
        if (actor == null) { return new ActorStatus[0]; }

        return actor.Statuses;
    }

    public static bool TryToGetActorStatus<T>(this IGridActor actor, out T status) where T : ActorStatus
    {
        status = actor.Statuses().FirstOrDefault(s => s is T) as T;

        return status != null;
    }

    public static bool TryToGetPostionStatus(this IGridActor actor, out PotionStatus status, System.Type type)
    {
        status = actor.Statuses().FirstOrDefault(s => s.GetType() == type) as PotionStatus;

        return status != null;
    }

    public static bool HasActorStatus<T>(this IGridActor actor) where T : ActorStatus
    {
        return actor.Statuses().FirstOrDefault(s => s is T) as T != null;
    }

    public static void RemoveActorStatus<T>(this IGridActor actor) where T : ActorStatus
    {
        T oldStatus = actor.Statuses().FirstOrDefault(s => s is T) as T;
        if (oldStatus != null)
        {
            oldStatus.RemoveStatus();
        }
    }
}
