/*
 * A MinMaxInt that tells its listeners when its value changes. Each event passes the range itself,
 * so a listener can read value, max and percentage. A set that the clamp leaves unchanged raises
 * nothing.
 */
using System;

[Serializable]
public class MinMaxEventInt : MinMaxInt
{
    public event Action<MinMaxInt> OnValueChanged;

    /// <summary>
    /// Raised after OnValueChanged when the new value is lower than the old one.
    /// </summary>
    public event Action<MinMaxInt> OnValueDecrease;

    /// <summary>
    /// Raised last when a change brings the value down to min.
    /// </summary>
    public event Action<MinMaxInt> OnValueMin;

    public override int value
    {
        get { return base.value; }
        set
        {
            var oldValue = base.value;
            base.value = value;

            if (base.value == oldValue)
            {
                return;
            }

            OnValueChanged?.Invoke(this);

            if (base.value < oldValue)
            {
                OnValueDecrease?.Invoke(this);
            }

            if (base.value == min)
            {
                OnValueMin?.Invoke(this);
            }
        }
    }
}
