/*
 * A trap that refuses movement into its tile while activated. On activation it plays the toggle
 * sound and pushes any occupants off the tile. Deactivation only plays the sound.
 */
using System.Linq;

public class BlockerTrap : Trap
{
    public override bool CanMoveInto(Direction direction = Direction.None, bool IsNpc = true, bool ignoreOccupied = false) {
        return StateCtrl.State != TrapState.activated && base.CanMoveInto(direction, IsNpc, ignoreOccupied);
    }

    protected override void activated_Enter(){
        AudioHelper.PlaySfx(Sfx.TileSwitchToggled);
        if (OccupiedActors.Any()) {
            StartCoroutine(PushOccupiedAway(gameObject));
        }
    }

    protected override void deactivated_Enter(){
        AudioHelper.PlaySfx(Sfx.TileSwitchToggled);
    }
}
