using Scripts.Model;
using UnityEngine;

public abstract class BossAbility :  MonoBehaviour
{
    /// <summary>
    /// Enables the boss from performing the ability
    /// </summary>
    public bool AbilityEnabled = true;

    /// <summary>
    /// Cooldown timer for the execution of the ability
    /// </summary>
    public Cooldown AbiltyCooldown;

    /// <summary>
    /// The number of turns for the boss to recovery from the
    /// execution of an ability.  These turns will not count 
    /// against the boss' cooldown
    /// </summary>
    public int RecoveryTurns = 1;

    /// <summary>
    /// Corresponding boss programmed to execute the ability
    /// </summary>
    protected BlockBossController _Boss;

    /// <summary>
    /// The boss' animation control
    /// </summary>
    protected SpineAnimationController _AnimationCtrl;

    #region Helpers

    public SoundEffectsLibraryData Sfx { get { return Singleton<GameInfo>.Instance.MainSfxLib; } }

    #endregion

    /// <summary>
    /// Count of attacks taken by the boss since the last 
    /// execution of the ability
    /// </summary>
    public int NumberOfTimesAttackSinceLastExecution;

    /// <summary>
    /// Damaged taken by the boss since the last execution 
    /// of the ability
    /// </summary>
    public int DamageTakenSinceLastExecution;

    /// <summary>
    /// The amout of turns taken by the boss since the last
    /// execution of the ability.  Does not count placing of
    /// blocks toward this count and is independent of 
    /// whether the boss has moved in the turn since the last
    /// execuition
    /// </summary>
    public int TurnsTakenSinceLastExecuiton;

    public Sequencer Sequence;

    public virtual void Initialize(BlockBossController boss)
    {
        _Boss = boss;
        _AnimationCtrl = boss.AnimationCtrl;

        Singleton<TurnController>.Instance.OnNewTurnEvent += OnNewTurn;

        boss.OnActorDamagedEvent += OnDamageTaken;

        AbiltyCooldown.Initialize();
    }

    public virtual void Cancel()
    {
        Sequence.Abort();
    }

    protected virtual void OnDestroy()
    {
        if (Singleton<TurnController>.Instance != null)
        {
            Singleton<TurnController>.Instance.OnNewTurnEvent -= OnNewTurn;
        }
    }

    #region Updates

    public virtual bool CanPerformAbility()
    {
        return AbiltyCooldown.OnCooldown == false
            && AbilityEnabled == true;
    }

    private void OnNewTurn(int turnNumber)
    {
        TurnsTakenSinceLastExecuiton += 1;
    }

    private void OnDamageTaken(IGridActor actor, int damagedTaken)
    {
        NumberOfTimesAttackSinceLastExecution += 1;
        DamageTakenSinceLastExecution += damagedTaken;
    }

    #endregion

    #region Ability Planning

    public void OnAbilityExecuted()
    {
        //reset turns and damage taken since execution
        TurnsTakenSinceLastExecuiton = 0;
        DamageTakenSinceLastExecution = 0;
        NumberOfTimesAttackSinceLastExecution = 0;

        AbiltyCooldown.Activate();
    }

    #endregion
}
