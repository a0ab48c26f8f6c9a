/// <summary>
/// Three values, Single, Double and Triple; Single, being zero, is the default.
/// </summary>
public enum DoodadConfiguration
{
    Single,
    Double,
    Triple
}
