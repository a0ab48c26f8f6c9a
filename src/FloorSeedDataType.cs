/// <summary>
/// Two values, Random and Authored; Random, being zero, is the default.
/// </summary>
public enum FloorSeedDataType
{
    Random,
    Authored
}
