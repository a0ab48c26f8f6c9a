/// <summary>
/// Singleton UI controller for the end-of-demo text shown while the demo fades out.
/// </summary>
public class EndDemoUiController : UiController<EndDemoUiController>
{

}
