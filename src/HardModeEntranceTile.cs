/*
 * Hub exit into a cellblock in hard mode: it is open once hard mode is unlocked, and leaving
 * through it sets the cellblock that the next transition plunges into, in hard mode.
 */
public class HardModeEntranceTile : TransitionTile
{
    public CellBlockType CellBlockToEnter;

    public override void Initialize(TileSeedInfo seedInfo) {
        CellBlockToEnter = seedInfo.ExitArguments.CellBlockTarget;
        base.Initialize(seedInfo);

        if (Singleton<ProgressController>.Instance.ShouldHardModeBeUnlocked()) {
            Unlock();
        }
    }

    protected override void TransitionToNextFloor() {
        Singleton<MasterGameStateController>.Instance.SetCellblockToTransitionTo(Singleton<CellBlockController>.Instance.GetFirstCellBlockByType(CellBlockToEnter));
        Singleton<MasterGameStateController>.Instance.SetHardMode();
        Singleton<FloorController>.Instance.CurrentFloor.LeaveFloor();
    }
}
