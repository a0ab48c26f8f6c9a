/*
 * Picks one boss ability at random on each start and runs it through a new ExecuteBossAbility task
 * until that task finishes. The picker keeps a history of 2, and the nested filter rejects
 * abilities whose CanPerformAbility returns false. If the picker returns no ability, the task
 * stays null and the node fails.
 */
using Assets.Scripts.BehaviorNodes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomBossAbilitySelector<T> : ParentTask where T : BossAbility
{
    BossAbilityFilteredRandom<T> _FilteredRandom;

    ExecuteBossAbility<T> executeBossAbilityTask;

    int _FilteredRandomHistory = 2;

    T[] _Abilities;

    public RandomBossAbilitySelector(params T[] abilities)
    {
        _Abilities = abilities;

        _FilteredRandom = new BossAbilityFilteredRandom<T>(_Abilities, _FilteredRandomHistory);
        _FilteredRandom.AllowInvalidAfterExaustedAttempts = false;
    }

    public override void OnStart()
    {
        executeBossAbilityTask = null;

        T abilityPick = _FilteredRandom.GetNextRandom();

        if (abilityPick != null)
        {
            // Each pick gets a new task, so no state carries over between starts.
            executeBossAbilityTask = new ExecuteBossAbility<T>(abilityPick);
        }
        
    }

    public override TaskResult Execute()
    {
        if (executeBossAbilityTask == null)
            return TaskResult.fail;

        return executeBossAbilityTask.Update();
    }

    public class BossAbilityFilteredRandom<U> : FilteredRandom<U> where U : BossAbility
    {
        public BossAbilityFilteredRandom(IEnumerable<U> collection, int historyLength) : base(collection, historyLength)
        {
        }

        protected override bool InvalidPick(U pick)
        {
            // The base rules still apply, and the ability's own readiness check is added to them.
            return base.InvalidPick(pick) || CantPerform(pick);
        }

        private bool CantPerform(U pick)
        {
            return !pick.CanPerformAbility();
        }
    }
}
