/// <summary>
/// Switch kinds; PressurePlate is the only member, with value 0.
/// </summary>
public enum SwitchType
{
    PressurePlate
}
