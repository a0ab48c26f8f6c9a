/*
 * An int kept inside an inclusive min..max range. Setting value clamps it into the range, and
 * percentage gives where it sits between min (0) and max (1). Random draws a whole number from the
 * range, both ends included.
 */
using System;
using UnityEngine;

[Serializable]
public class MinMaxInt
{
    public int min;
    public int max;

    [SerializeField]
    private int m_value;

    public MinMaxInt()
    {
    }

    public MinMaxInt(int min, int max)
    {
        this.min = min;
        this.max = max;
        m_value = min;
    }

    public virtual int value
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

    public void SetToMax()
    {
        value = max;
    }

    public int Random()
    {
        return UnityEngine.Random.Range(min, max + 1);
    }
}
