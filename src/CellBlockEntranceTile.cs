/*
 * Hub exit into a cellblock: it is open while that cellblock is unlocked (a pending unlock is
 * opened by ProgressController's unlock sequence), and leaving through it sets the cellblock that
 * the next transition plunges into.
 */
public class CellBlockEntranceTile : TransitionTile
{
    public CellBlockType CellBlockToEnter;

    public override void Initialize(TileSeedInfo seedInfo) {
        CellBlockToEnter = seedInfo.ExitArguments.CellBlockTarget;
        base.Initialize(seedInfo);

        if (Singleton<ProgressController>.Instance.IsCellblockUnlocked(CellBlockToEnter)) {
            Unlock();
        }
    }

    protected override void TransitionToNextFloor() {
        Singleton<MasterGameStateController>.Instance.SetCellblockToTransitionTo(Singleton<CellBlockController>.Instance.GetFirstCellBlockByType(CellBlockToEnter));
        Singleton<FloorController>.Instance.CurrentFloor.LeaveFloor();
    }
}
