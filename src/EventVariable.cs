/// <summary>
/// Wraps a value and raises OnVariableChanged with the new value only when a set differs from the
/// current value by Equals. Setting an equal value does nothing, and the constructor's value raises
/// no event.
/// </summary>
public class EventVariable<T>
{
    public delegate void OnVariableChangedEventHandler(T newValue);

    public event OnVariableChangedEventHandler OnVariableChanged;

    T _Value;

    public EventVariable(T value)
    {
        _Value = value;
    }

    public T Value
    {
        get
        {
            return _Value;
        }
        set
        {
            if (_Value.Equals(value))
                return;

            _Value = value;

            if (OnVariableChanged != null)
                OnVariableChanged(_Value);
        }
    }
}
