/*
 * A float kept inside a min..max range. Setting value clamps it into the range; percentage gives
 * where it sits between min (0) and max (1), and SetToPercent moves it to such a point.
 */
using System;
using UnityEngine;

[Serializable]
public class MinMaxFloat
{
    public float min;
    public float max;

    [SerializeField]
    private float m_value;

    public MinMaxFloat(float min, float max, float value)
    {
        this.min = min;
        this.max = max;
        m_value = Mathf.Clamp(value, min, max);
    }

    public virtual float value
    {
        get { return m_value; }
        set { m_value = Mathf.Clamp(value, min, max); }
    }

    /// <summary>
    /// 0 at min and 1 at max; an empty range (min equal to max) gives 0.
    /// </summary>
    public float percentage
    {
        get { return Mathf.InverseLerp(min, max, value); }
    }

    /// <summary>
    /// The percent is clamped to 0..1, so 0.5 of 10..40 gives 25 and 2 gives 40.
    /// </summary>
    public void SetToPercent(float percent)
    {
        value = Mathf.Lerp(min, max, percent);
    }
}
