/*
 * Hub exit to the character selection: it is open outside the demo, and in the demo when the hub
 * character selection is enabled. Leaving through it starts the selection.
 */
public class CharacterSelectionEntranceTile : TransitionTile
{
    public override void Initialize(TileSeedInfo seedInfo) {
        base.Initialize(seedInfo);

        var progress = Singleton<ProgressController>.Instance;
        if (!progress.Demo || progress.Demo_HudCharacterSelectionEnabled) {
            Unlock();
        }
    }

    protected override void TransitionToNextFloor() {
        Singleton<MasterGameStateController>.Instance.CharacterSelection();
    }
}
