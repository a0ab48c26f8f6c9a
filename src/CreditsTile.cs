/*
 * Hub exit to the credits: always open; leaving through it rolls the credits.
 */
public class CreditsTile : TransitionTile
{
    public override void Initialize(TileSeedInfo seedInfo) {
        base.Initialize(seedInfo);
        Unlock();
    }

    protected override void TransitionToNextFloor() {
        Singleton<MasterGameStateController>.Instance.ToggleCredits();
    }
}
