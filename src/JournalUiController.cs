/// <summary>
/// Journal UI controller that inherits all its behaviour from the generic UiController.
/// </summary>
public class JournalUiController : UiController<JournalUiController>{}
