/// <summary>
/// Trap states in declared order; unitialized is 0, the default value.
/// </summary>
public enum TrapState
{
    unitialized,
    activating,
    activated,
    deactivating,
    deactivated
}
