/// <summary>
/// Singleton hub where any code calls DispatchEvent to pass a BehaviorActionType to every
/// OnBehaviorEvent subscriber; with no subscribers, nothing happens.
/// </summary>
public class EventController : Singleton<EventController>
{
    public delegate void BehaviorEventHandler(BehaviorActionType behaviorEvent);

    public event BehaviorEventHandler OnBehaviorEvent;

    public static void DispatchEvent(BehaviorActionType behaviorEvent)
    {
        if (Instance.OnBehaviorEvent != null)
        {
            Instance.OnBehaviorEvent(behaviorEvent);
        }
    }
}
