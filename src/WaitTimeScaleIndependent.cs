/*
 * Waits the given number of real seconds, so it still ends when Time.timeScale is zero.
 */
using UnityEngine;

public class WaitTimeScaleIndependent : CustomYieldInstruction
{
    float _EndTime;

    public WaitTimeScaleIndependent(float seconds)
    {
        _EndTime = Time.realtimeSinceStartup + seconds;
    }

    public override bool keepWaiting
    {
        get { return Time.realtimeSinceStartup < _EndTime; }
    }
}
