/*
 * Picks one child at random on each start and runs it in place of itself.
 */
using Assets.Scripts.BehaviorNodes;
using System.Linq;
using UnityEngine;

public class RandomSelector : ParentTask
{
    bool _filteredRandom;
    FilteredRandom<Task> rnd;

    Task pickedChild;

    public RandomSelector(bool filteredRandom, params Task[] tasks)
    {
        children = tasks.ToList();
        _filteredRandom = filteredRandom;

        if (_filteredRandom)
            rnd = new FilteredRandom<Task>(children, children.Count);
    }

    public override void OnStart()
    {
        // The chosen child's OnStart, Execute and OnCompleted are called directly rather than
        // through Update, so its status is left unchanged.
        if (_filteredRandom)
            pickedChild = rnd.GetNextRandom();
        else
            pickedChild = children.PickRandom();

        if (pickedChild != null)
            pickedChild.OnStart();
    }

    public override TaskResult Execute()
    {
        // If no child was picked, the node fails.
        if (pickedChild == null)
            return TaskResult.fail;
        else
            return pickedChild.Execute();
    }

    public override void OnCompleted()
    {
        if (pickedChild != null)
            pickedChild.OnCompleted();

        base.OnCompleted();
    }
}
