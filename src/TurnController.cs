/*
 * Advances the game one turn. NewTurn is a coroutine. It resolves fast abilities and then waits
 * for blocking abilities. It then starts normal abilities and movement without waiting for them,
 * and raises turn events around this work. The counters reset on a "newFloor" message or through
 * ResetTurns.
 */
using System.Collections;
using UnityEngine;

public class TurnController : Singleton<TurnController>
{
    public delegate void TurnEventHandler(int turnNumber);

    public float RealTimeTurnDuration = 1f;
    public float EnemyTurnDurationRate = 1f;

    public int turnNumber;

    public bool RunningBlockingActions = false;

    public event TurnEventHandler OnNewTurnEvent;

    public event TurnEventHandler OnTurnEndEvent;

    public int TurnsThisFloor;
    public float TimeSinceLastTurn;

    public bool RealTime;

    public AnimationCurve EnemyTurnRateCurve;

    public ActorActionExecutionPool BlockingActionExecutionPool;

    private void Start()
    {
        MessageController.StartListening("newFloor", NewFloor);
    }

    private void NewFloor(params object[] args)
    {
        TurnsThisFloor = 0;
    }

    private void Update()
    {
        TimeSinceLastTurn += Time.deltaTime;
    }

    /// <summary>
    /// The enemy rate comes from the curve, evaluated at the time since the last turn.
    /// OnTurnEndEvent gets the old turn number and OnNewTurnEvent gets the incremented one.
    /// RunningBlockingActions is true only while the blocking abilities are being awaited. Normal
    /// abilities and movement run as separate coroutines, so the counters and events change before
    /// those coroutines finish.
    /// </summary>
    public IEnumerator NewTurn()
    {
        EnemyTurnDurationRate = EnemyTurnRateCurve.Evaluate(TimeSinceLastTurn);

        TimeSinceLastTurn = 0f;

        if (OnTurnEndEvent != null)
            OnTurnEndEvent(turnNumber);

        RunningBlockingActions = true;

        AbilityExecutionPool.Instance.CalculateAbiltiesToExecute();
        AbilityExecutionPool.Instance.ExecuteFastAblities();
        yield return AbilityExecutionPool.Instance.ExecuteBlockingAbilities();
        RunningBlockingActions = false;

        StartCoroutine(AbilityExecutionPool.Instance.ExecuteNormalAbilites());
        StartCoroutine(MovementExecutionPool.Instance.Execute());

        turnNumber++;
        TurnsThisFloor++;
        PerkStore.Instance.OnNewTurn(turnNumber);

        if (OnNewTurnEvent != null)
            OnNewTurnEvent(turnNumber);
    }

    public void ResetTurns()
    {
        turnNumber = 0;
        TurnsThisFloor = 0;
    }

    /// <summary>
    /// Removes the actor's queued actions from both the ability pool and the movement pool.
    /// </summary>
    public void CancelPendingActions(ActorBase actor)
    {
        AbilityExecutionPool.Instance.CancelPendingActions(actor);
        MovementExecutionPool.Instance.CancelPendingActions(actor);
    }
}
