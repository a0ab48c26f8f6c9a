/*
 * Wraps a delegate as a condition; through Conditional it is evaluated once per run.
 */
using System;

using UnityEngine;

public class IfTrue : Conditional
{

    public Func<bool> condition;

    public IfTrue(Func<bool> condition)
    {
        this.condition = condition;
    }

    public override bool CheckCondition()
    {
        return condition();
    }
}
