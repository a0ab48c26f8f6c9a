/// <summary>
/// Singleton UI controller for the debug overlay; the debug hotkey and the settings button toggle it.
/// </summary>
public class DebugUiController : UiController<DebugUiController>
{

}
