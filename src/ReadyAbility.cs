/*
 * Action that calls ReadyAbility on its public Ability field and succeeds. The constructor does
 * not set that field.
 */
using UnityEngine;
using Assets.Scripts.BehaviorNodes;

public class ReadyAbility : ActionTask {

    #region Fields
    public Ability Ability;
    #endregion

    #region Constructors
    public ReadyAbility(GridEnemyController source) : base(source) { }
    #endregion

    #region Execution
    public override TaskResult Execute()
    {
        this.Ability.ReadyAbility();
        return TaskResult.success;
    }
    #endregion

}
