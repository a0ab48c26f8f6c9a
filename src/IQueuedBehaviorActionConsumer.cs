/*
 * Coroutine runner for a BehaviorActionType, plus a per-type player-interaction check.
 */
using System.Collections;

public interface IQueuedBehaviorActionConsumer
{
    IEnumerator PeformQueuedBehavior(BehaviorActionType type);
    bool InteractsWithPlayer(BehaviorActionType type);
}
