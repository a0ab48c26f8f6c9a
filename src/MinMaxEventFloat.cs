/*
 * A MinMaxFloat that tells its listeners when its value changes: OnValueChanged with no argument,
 * then OnValueChangeTo with the new value. A set that the clamp leaves unchanged raises nothing.
 */
using System;

[Serializable]
public class MinMaxEventFloat : MinMaxFloat
{
    public event Action OnValueChanged;

    public event Action<float> OnValueChangeTo;

    public MinMaxEventFloat(float min, float max, float value) : base(min, max, value)
    {
    }

    public override float value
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

            OnValueChanged?.Invoke();
            OnValueChangeTo?.Invoke(base.value);
        }
    }
}
