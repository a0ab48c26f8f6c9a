/// <summary>
/// A module that reports whether it currently blocks navigation.
/// </summary>
public interface IBlocksNavigationModule
{
    bool ShouldBlockNavigation();
}
