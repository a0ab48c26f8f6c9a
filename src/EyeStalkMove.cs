/*
 * Moves an eye-stalk enemy by sinking it out of play and bringing it back up on a new space one
 * turn later. The ability check picks a space from ValidSpacesToMoveTo and locks it. The behavior
 * tree then submerges the actor, waits a turn and runs ExecuteAbility, which damages and breaks
 * the chosen tile and places the actor on that tile's cell. _TargetSpace carries the choice from
 * the check to the execution, and _BaseEffectInstance carries the surfaced effect from one
 * execution to the next submerge.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;
using DG.Tweening;
using UnityEngine;

public class EyeStalkMove : Ability
{
        public ShockwaveData BreakTileShockwaveData;

    private IOccupiable _TargetSpace;
    public NodeParameter<List<IOccupiable>> ValidSpacesToMoveTo;

    public float SubmergeTime = 2f;

    public EffectFactory.Effect BaseEffect;
    private GameObject _BaseEffectInstance;

    /// <summary>
    /// Evaluating this also picks and locks _TargetSpace, so a true result leaves a space reserved
    /// for this ability.
    /// </summary>
    public override bool CanPerformAbility()
    {
        return base.CanPerformAbility() && CanFindValidMoveSpot();
    }

    private bool CanFindValidMoveSpot()
    {
        // A missing parameter, a null list and an empty list all mean there is nowhere to move.
        if (ValidSpacesToMoveTo == null || ValidSpacesToMoveTo.Value == null || !ValidSpacesToMoveTo.Value.Any())
        {
            return false;
        }

        _TargetSpace = GetPrioritizedSpace(ValidSpacesToMoveTo.Value);
        if (_TargetSpace != null)
        {
            // The lock makes this space fail IsValidSpace on later checks until ExecuteAbility
            // clears it.
            _TargetSpace.Locked = this;
            return true;
        }

        return false;
    }

    private bool IsValidSpace(IOccupiable space)
    {
        if (space == null) return false;
        // The Equals(null) test also treats a destroyed Unity object that is still held in Locked
        // as no lock.
        return !space.OccupiedActors.Any() && (space.Locked == null || space.Locked.Equals(null));
    }

    private IOccupiable GetPrioritizedSpace(List<IOccupiable> spaces)
    {
        List<IOccupiable> validSpaces = spaces.Where(s => IsValidSpace(s)).ToList();
        if (!validSpaces.Any()) return null;

        // Unbroken tiles win outright and are picked at random; only when there are none is the
        // space nearest the player used. For example, given a far unbroken tile and a broken one
        // next to the player, the far unbroken tile is chosen.
        List<IOccupiable> presistentTiles = validSpaces.Where(space => IsUnbrokenTile(space)).ToList();
        if (presistentTiles.Any()) return presistentTiles.PickRandom();

        OrderSpacesClosestToPosition(ref validSpaces, GameInfo.Player.transform.position);

        return validSpaces[0];
    }

    private void OrderSpacesClosestToPosition(ref List<IOccupiable> spaces, Vector3 position)
    {
        // Replaces the caller's list through ref with a new list sorted by ascending distance, so
        // index 0 is the closest space.
        spaces = spaces.OrderBy(space => Vector3.Distance(space.StandPosition, position)).ToList();
    }

    private bool IsUnbrokenTile(IOccupiable space)
    {
        // A Cell is judged by its Tile; a cell with no tile, or any other kind of space, counts as
        // not unbroken.
        if (space is TileBase) return !((TileBase) space).Broken;
        if (space is Cell cell)
        {
            var tile = cell.Tile;
            if (tile != null) return !tile.Broken;
        }

        return false;
    }

    public override void UpdateEffectedTiles()
    {
        // Only a TileBase target is damaged; a Cell target leaves the list empty.
        if (_TargetSpace != null && _TargetSpace is TileBase)
            EffectedTiles = new TileBase[] {(TileBase) _TargetSpace};
        else
            EffectedTiles = new TileBase[0];
    }

    protected override System.Collections.IEnumerator ExecuteAbility()
    {
        foreach (var tile in EffectedTiles)
        {
            if(tile == null) continue;
            yield return tile.ApplyDamage(Actor.AttackPower, Actor.gameObject, Actor.FacingDirection);
        }

        yield return new WaitForSeconds(0.1f);

        if (_TargetSpace is TileBase)
        {
            var tileBase = ((TileBase) _TargetSpace);
            tileBase.Locked = null;
            // From here on the actor lands on the tile's cell rather than on the tile. The tile's
            // lock is released first because _TargetSpace no longer points to it.
            _TargetSpace = tileBase.Cell;

            if (!tileBase.Broken && !tileBase.Hidden)
            {
                // A tile that is already broken or hidden is left as it is and plays no shockwave.
                tileBase.Break(TileBreakStyle.FlyUp);
                BreakTileShockwaveData.Play(new List<IOccupiable>{tileBase});
            }
        }

        Actor.Enter(_TargetSpace);
        // The lock is released only once the actor occupies the space.
        _TargetSpace.Locked = null;
        Actor.SetStandingPosition(_TargetSpace);
        Actor.Animator.SetBool("Surfaced", true);
        _BaseEffectInstance = BaseEffect.Spawn(Actor.ActorPosition);
        ((GridEnemyController) Actor).SetUIVisable(true);
        Actor.Animator.SetVisible(true);
    }

    public override void InitAbilityBehavior()
    {
        AbilityBehavior = new Sequencer(new Task[]
        {
            new IfTrue(()=> CanPerformAbility())
            {
               // Interrupted is reset before submerging. The actor then stays hidden for one turn
               // before ExecuteAbility brings it back up.
               TrueTask = new Sequencer(new Task[] {
                    new PerformAction(()=> Interrupted = false),
                   new PerformCoroutine(() => Submerge()),
                    new WaitTurns(1),
                   new ExecuteAbility(this)})
            }
        }){continueOnFail = true};
    }

    public IEnumerator Submerge()
    {
        // Removes the effect left by the last surfacing. The actor then leaves its spaces and
        // hides its UI, and its graphic is hidden after SubmergeTime seconds.
        _BaseEffectInstance.Fizzle(force: true);
        Actor.LeaveAll();
        Actor.Animator.SetBool("Surfaced", false);
        ((GridEnemyController) Actor).SetUIVisable(false);
        yield return new WaitForSeconds(SubmergeTime);
        Actor.Animator.SetVisible(false);
    }

    protected override void OnDestroy()
    {
        _BaseEffectInstance.Fizzle(force: true);
        base.OnDestroy();
    }
}
