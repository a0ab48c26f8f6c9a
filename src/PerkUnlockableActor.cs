/*
 * Becomes usable when all perks have been seen or when the count of received perk stats reaches
 * MinPerksDiscovered, and shows the book object only in that case. A hit opens the perk
 * unlockables lookup.
 */
using UnityEngine;
using _DataPersistance.Plunge;

public class PerkUnlockableActor : InteractableActor
{
    public GameObject BookGameObject;
    public int MinPerksDiscovered = 3;
    public Direction SpawnDirection;

    /// <summary>
    /// Besides its own space, the actor enters the tile one step in the lane to the left of
    /// SpawnDirection and records it, so it takes up two tiles. AddIfUnique keeps that tile from
    /// being listed twice.
    /// </summary>
    public override void Initialize(IOccupiable space, System.Action<Transform> actorEntrance = null)
    {
        base.Initialize(space, actorEntrance);
        ((TileBase) space).GetTileInLane(SpawnDirection.Left(), 1).Enter(this);
        OccupiedSpaces.AddIfUnique(((TileBase) space).GetTileInLane(SpawnDirection.Left(), 1));
    }

    protected void Start()
    {
        Interactable = Singleton<ProgressController>.Instance.AllPerksSeen ||
                       Singleton<ProgressController>.Instance.GetStats<RecievedPerkStat>().Count >= MinPerksDiscovered;
        BookGameObject.SetActive(Interactable);
    }

    protected override void Interact()
    {
        Singleton<MasterGameStateController>.Instance.OpenPerkUnlockablesLookup();
    }
}
