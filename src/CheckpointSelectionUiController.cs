/// <summary>
/// Singleton UI controller for the checkpoint selection screen.
/// </summary>
public class CheckpointSelectionUiController : UiController<CheckpointSelectionUiController>
{

}
