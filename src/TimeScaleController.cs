using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// Sets Unity's Time.timeScale from the scales requested by several subscribers, one value per
/// subscriber. It applies the minimum while Lowest is true and the maximum otherwise, and falls
/// back to 1 when nobody is subscribed.
/// </summary>
public class TimeScaleController : Singleton<TimeScaleController> {

    public bool Lowest = true;

    private Dictionary<object, float> _Subscribers = new Dictionary<object, float>();

    public void AddTimeScale(object subscriber, float timeScale)
    {
        // Calling this again with the same subscriber replaces its value, so each subscriber holds
        // at most one request.
        _Subscribers.SafeSet( subscriber, timeScale );
        UpdateTimeScale();
    }

    public void RemoveTimeScale( object subscriber )
    {
        _Subscribers.SafeRemove( subscriber );
        UpdateTimeScale();
    }

    private void UpdateTimeScale()
    {
        if ( !_Subscribers.Any() )
        {
            ResetTimeScale();
            return;
        }

        // For example, requests of 0.5 and 0.2 with Lowest set give 0.2. Removing the 0.2
        // subscriber raises the scale to 0.5, and removing both returns it to 1.
        if (Lowest)
        {
            SetTimeScale(_Subscribers.Values.Min());
        } else
        {
            SetTimeScale(_Subscribers.Values.Max());
        }
    }

    private void ResetTimeScale()
    {
        SetTimeScale(1);
    }

    private void SetTimeScale( float amount )
    {
        Time.timeScale = amount;
    }
}
