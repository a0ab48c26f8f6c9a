/// <summary>
/// Registers the actor with LightController instead of spawning the base effects or buff. It forces
/// a Forever duration so turns and floors never count it down, and removes itself when the floor is
/// cleared.
/// </summary>
public class DarknessActorStatus : ActorStatus, IDarknessSubscriber
{
    public FloorInfo Floor
    {
        get { return Actor.Floor; }
    }

    public override void Start()
    {
        DurationType = StatusDurationType.Forever;
        base.Start();
    }
    protected override void StartStatusEffect()
    {
        Singleton<LightController>.Instance.Register(this);
    }

    protected override void Instance_OnFloorCleared(FloorInfo floor, bool skipped = false)
    {
        base.Instance_OnNewFloorReached(floor);
        RemoveStatus();
    }

    protected override void StopStatusEffect(bool playEffects = true)
    {
        Singleton<LightController>.Instance.Unsubscribe(this);
        base.StopStatusEffect(playEffects);
    }
}
