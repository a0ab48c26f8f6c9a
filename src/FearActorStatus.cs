/// <summary>
/// Shows PANIC and a fear idle effect. An enemy is interrupted and runs FearStep as a coroutine on
/// this component, which Unity stops when the status is destroyed. Fear-immune actors drop the
/// status at once, and all actors lose it when the floor is cleared.
/// </summary>
public class FearActorStatus : ActorStatus
{
    protected override string ScrollingText_OnApplication
    {
        get { return "PANIC"; }
    }
    protected override bool RootActiveEffectToCenterOfActor { get { return true; } }

    protected override void StartStatusEffect()
    {
        if (Actor.ImmuneToFear)
        {
            RemoveStatus();
            return;
        }

        AudioHelper.PlaySfx(GameInfo.SfxLibrary.SpellChargeTrigger[0]);
        if (Actor.Is<GridEnemyController>())
        {
            Actor.Interrupt();
            StartCoroutine(Actor.Get<GridEnemyController>().FearStep());
        }
        base.StartStatusEffect();

    }

    protected override EffectFactory.Effect GetIdleStatusEffect()
    {
        return Singleton<EffectFactory>.Instance.Status_Fear;
    }

    protected override void Instance_OnFloorCleared(FloorInfo floor, bool skipped = false)
    {
        RemoveStatus();

        base.Instance_OnFloorCleared(floor, skipped);
    }

}
