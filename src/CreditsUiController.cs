/// <summary>
/// Singleton UI controller for the credits screen.
/// </summary>
public class CreditsUiController : UiController<CreditsUiController>
{

}
