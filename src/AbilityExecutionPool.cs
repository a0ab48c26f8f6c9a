/*
 * Turns requested abilities into deferred coroutine runs and releases them in three groups.
 * QueueAbilityExecution wraps each ability in a QueuedAbility, and CalculateAbiltiesToExecute
 * sorts the pending ones into fast, blocking and normal stacks. ExecuteFastAblities starts every
 * fast entry at once. ExecuteNormalAbilites and ExecuteBlockingAbilities are coroutines that run
 * their entries one after another, each waiting for the previous one to finish, and then reset
 * ThreatendTiles. CancelPendingActions marks an actor's waiting entries as canceled, and they are
 * then skipped when popped.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
public class AbilityExecutionPool : Singleton<AbilityExecutionPool> {

    /// <summary>
    /// Distinct tiles affected by running normal abilities, as collected by UpdateThreatendTiles.
    /// Both execution passes reset it to an empty array when they finish.
    /// </summary>
    public TileBase[] ThreatendTiles = new TileBase[0];

    /// <summary>
    /// Entries not yet sorted. CalculateAbiltiesToExecute drains it into the three typed stacks
    /// below.
    /// </summary>
    public Stack<QueuedAbility> QueuedAbilites = new Stack<QueuedAbility>();

    public Stack<QueuedAbility> QueuedNormalAbilites = new Stack<QueuedAbility>();

    public Stack<QueuedAbility> QueuedBlockingAbilites = new Stack<QueuedAbility>();

    public Stack<QueuedAbility> QueuedFastExecutingAbilities = new Stack<QueuedAbility>();

    public List<QueuedAbility> ExecutingNormalAbilities = new List<QueuedAbility>();

    public List<QueuedAbility> ExecutingBlockingAbilities = new List<QueuedAbility>();
    
    /// <summary>
    /// Wraps one ability's coroutine with turn gating and cancel state, and tracks its actor's
    /// killed and interrupted events so the run stops when the actor dies or is interrupted.
    /// </summary>
    public class QueuedAbility
    {
        public Ability _Ability;        

        private IEnumerator _AbilityAction;

        public bool IsRunning { get; private set; }

        private int _TurnQueued = 0;

        public bool Canceled = false;

        public QueuedAbility(Ability ability)
        {
            // Records the turn at queue time so that Execute does not let the ability run before
            // that turn number. The enumerator from PerformAbility is created here but is only
            // driven later by Execute.
            _TurnQueued = Singleton<TurnController>.Instance.turnNumber;
            _Ability = ability;
            _Ability.Actor.OnActorKilled += OnActorKilled;
            _Ability.Actor.OnActorInterrupted += OnActorInterrupted;
            _AbilityAction = ability.PerformAbility();
        }

        public void Start()
        {
            // With no ability, no actor or a dying actor, nothing starts and IsRunning stays
            // false. Callers waiting on !IsRunning therefore continue at once.
            if (_Ability == null || _Ability.Actor == null || _Ability.Actor.IsDieing())
            {
                IsRunning = false;
                Unsubscribe();
                return;
            }

            // The coroutine runs on the actor's own MonoBehaviour, so the actor hosts the
            // ability's execution.
            _Ability.Actor.StartCoroutine( Execute() );
        }

        private void OnActorKilled(IGridActor actor)
        {
            Stop();
        }

        private void OnActorInterrupted()
        {
            Stop();
        }

        public void Cancel()
        {
            // Only sets the flag and drops the event handlers. ExecuteAbility checks the flag
            // before starting, but this call does not halt an ability that is already running.
            Canceled = true;
            Unsubscribe();
        }

        private void Stop()
        {
            _Ability.Actor.StopCoroutine(_AbilityAction);
            if (IsRunning)
                Unsubscribe();
            IsRunning = false;
        }

        private void Unsubscribe()
        {
            if (_Ability == null || _Ability.Actor == null)
                return;

            _Ability.Actor.OnActorKilled -= OnActorKilled;
            _Ability.Actor.OnActorInterrupted -= OnActorInterrupted;
        }

        private IEnumerator Execute()
        {
            IsRunning = true;

            // Holds the ability until the turn counter has reached the turn recorded in the
            // constructor.
            yield return new WaitUntil(() => _TurnQueued <= Singleton<TurnController>.Instance.turnNumber);

            yield return _AbilityAction;

            // Cleared only after the ability's enumerator completes, which is what Execute(item,
            // collection) waits for.
            IsRunning = false;
            Unsubscribe();
        }
    }

    public void CalculateAbiltiesToExecute()
    {
        // Popping and re-pushing reverses the order twice, so each typed stack pops in queueing
        // order. For example, queue A then B: B is popped first and pushed first, so the typed
        // stack pops A before B.
        while (QueuedAbilites.Any())
        {
            QueuedAbility ability = QueuedAbilites.Pop();

            if (ability == null)
                continue;

            if (ability._Ability.FastExecute)
            {
                QueuedFastExecutingAbilities.Push(ability);
            }
            else if (ability._Ability.WillEffectActor(GameInfo.Player))
            {
                QueuedBlockingAbilites.Push(ability);
            } else
            {
                QueuedNormalAbilites.Push(ability);
            }
        }
    }

    public void ExecuteFastAblities()
    {
        while (QueuedFastExecutingAbilities.Any())
        {
            QueuedAbility ability = QueuedFastExecutingAbilities.Pop();

            if (ability == null)
                continue;

            // Fast entries are started without waiting, so they can overlap one another.
            ExecuteAbility(ability);
        }
    }

    public IEnumerator ExecuteNormalAbilites()
    {
        ExecutingNormalAbilities.Clear();

        while (QueuedNormalAbilites.Any())
        {
            QueuedAbility ability = QueuedNormalAbilites.Pop();

            if (ability == null)
                continue;

            // Nesting the Execute coroutine makes this loop wait until each ability stops running
            // before it pops the next one.
            yield return Execute(ability, ExecutingNormalAbilities);
        }

        var wait = new WaitForEndOfFrame();

        // Polls at the end of each frame while any entry in ExecutingNormalAbilities still reports
        // IsRunning.
        while (ExecutingNormalAbilities.Any(i => i.IsRunning))
        {
            yield return wait;
        }

        ThreatendTiles = new TileBase[0];
    }

    public IEnumerator ExecuteBlockingAbilities()
    {
        ExecutingBlockingAbilities.Clear();

        while (QueuedBlockingAbilites.Any())
        {
            QueuedAbility ability = QueuedBlockingAbilites.Pop();

            if (ability == null)
                continue;

            yield return Execute(ability, ExecutingBlockingAbilities);
        }

        var wait = new WaitForEndOfFrame();

        while (QueuedBlockingAbilites.Any(i => i.IsRunning))
        {
            yield return wait;
        }

        ThreatendTiles = new TileBase[0];
    }

    private void UpdateThreatendTiles()
    {
        // Considers only entries whose IsRunning is true, and merges their EffectedTiles with
        // duplicates removed.
        var runningAbilites = ExecutingNormalAbilities.Where(a => a.IsRunning);

        var threatendTiles = new List<TileBase>();

        foreach (var ability in runningAbilites)
        {
            threatendTiles.AddRange(ability._Ability.EffectedTiles);
        }

        ThreatendTiles = threatendTiles.Distinct().ToArray();
    }

    private IEnumerator Execute(QueuedAbility item, List<QueuedAbility> collection)
    {
        // A canceled entry is never started, so the wait below is skipped for it.
        if (!ExecuteAbility(item))
        {
            yield break;
        }

        // Also ends if the ability reference has become null, so a cleared entry cannot hold the
        // pass open forever.
        yield return new WaitUntil(() => !item.IsRunning || item._Ability == null);

        collection.SafeRemove(item);
    }

    private bool ExecuteAbility(QueuedAbility item)
    {
        if (item.Canceled)
            return false;

        item.Start();

        return true;
    }

    public void QueueAbilityExecution(Ability ability)
    {
        QueuedAbilites.Push(new QueuedAbility(ability));
    }

    public void CancelPendingActions(ActorBase actor)
    {
        Cancel(QueuedAbilites, actor);
        Cancel(QueuedNormalAbilites, actor);
        Cancel(QueuedBlockingAbilites, actor);
    }

    private void Cancel(Stack<QueuedAbility> collection, ActorBase actor)
    {
        if (actor == null)
            return;

        // Matching entries stay in their stack. They are only flagged, and ExecuteAbility returns
        // false for them when they are popped later. A null actor cancels nothing.
        foreach (var entry in
            collection.Where(entry => entry._Ability.Actor == actor))
        {
            entry.Cancel();
        }
    }
}
