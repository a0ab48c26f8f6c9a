/*
 * The shared base for grid pickups is a friendly actor that shares tiles and cannot be attacked,
 * knocked back or given statuses. It is collected when an inventory holder enters its tile, or
 * when one already stands there at Initialize. Collection checks that the holder is an ActorBase
 * that can hold inventory and is not dying. It then plays the acquire effect, leaves the tile,
 * fires OnPickedUp, records progress and destroys the object. Subclasses override
 * ActorAquirePickup and call this version last.
 */
using System;
using System.Linq;

using UnityEngine;

public abstract class PickupBase : ActorBase {
# pragma warning disable 0108
    public delegate void OnPickedUpEventHandler(PickupBase pickup);
    public OnPickedUpEventHandler OnPickedUp;


    public ParticleSpawnData AcquireParticleEffect;

    private GridSpriteController spriteCtrl;

    public override bool CanBeKnockedBack { get { return false; } }

    public override bool CanBeEffectedByStatuses { get { return false; } }

    public override bool CanBeAttacked { get { return false; } }

    public override bool Friendly { get { return true; } }

    public override bool BlockGridTrace { get { return false; } }

    protected TileBase Tile;

    public bool ShouldStopSlide;

    public GameObject IndicatorGameObject;

    public abstract PickupItemType PickupItemType {get;}

	// Checks if holder is a life-form and should get this pickup
	protected bool ShouldRegisterPickup(IInventoryHolder holder)
	{
		if (!(holder is ActorBase))
			return false;
		var actor = (ActorBase)holder;
		// Both checks must pass, so an actor without inventory or one that is dying is refused.
		return actor.CanHaveInventory && !actor.IsDieing();
	}

	protected override void Awake()
	{
		base.Awake();
		spriteCtrl = GetComponentInChildren<GridSpriteController>();
		if (IndicatorGameObject != null)
			IndicatorGameObject.SetActive(false);
	}

	public override void Initialize(IOccupiable space, Action<Transform> actorEntrance = null)
	{
		if (IndicatorGameObject != null)
			IndicatorGameObject.SetActive(true);

		base.Initialize(space, actorEntrance);
		// Tile is kept so ActorAquirePickup can Leave it later; the cast requires the space to be
		// a TileBase.
		Tile = (TileBase) space;

		var otherActors = OtherActorsInOccupiedTiles;
		// The query is lazy and runs in Any and First, and only the first holder found collects
		// the pickup.
		var holders = otherActors.Where(a => a is IInventoryHolder).Select(a => a as IInventoryHolder);
		
		if (holders.Any())
		{
			// Never ever forget to aquire our pickup if we happen to be at their location
			ActorAquirePickup(holders.First());
		}


		gameObject.SetColor(Singleton<ColorManager>.Instance.GetCellBlockColor());
	}

	public override void Death(object source)
	{
	}

	public override bool CanShareTile()
	{
		return true;
	}

	public override bool IsDieing()
	{
		return false;
	}

	public override void AnotherActorEnteredTile(IGridActor otherActor)
	{
		// This ignores the pickup itself, a null actor and a destroyed object, so a pickup cannot
		// collect itself.
		if (((otherActor is ActorBase) && ((ActorBase)otherActor) == this) || otherActor == null || gameObject == null)
			return;
		
		if (otherActor is IInventoryHolder) {
			ActorAquirePickup((IInventoryHolder) otherActor);
		}
	}

	public virtual void ActorAquirePickup(IInventoryHolder actor)
	{
		if (!ShouldRegisterPickup(actor))
			return;

		PlayAquiredEffect(actor.transform.position);

		// Leave runs before OnPickedUp and Destroy, so listeners are called after the tile has
		// been left.
		Leave((IOccupiable) Tile);
		
		if (OnPickedUp != null)
			OnPickedUp(this);

		Singleton<ProgressController>.Instance.IncrementPickupGrabbed(this);
		Destroy(gameObject);
	}

	protected virtual void PlayAquiredEffect(Vector3 position)
	{
		AcquireParticleEffect.Spawn(position);
	}

	protected virtual InventoryItem SpawnAndGiveInventoryItem(GameObject inventoryItemPrefab, IInventoryHolder giveToActor)
	{
		if (giveToActor.Inventory == null)
		{
			Logger.Error(giveToActor.transform.name + " is missing inventory component");
			return null;
		}
		// The item is spawned at the pickup's position and rotation; the method returns null
		// instead when the holder has no inventory.
		var item = (Instantiate(inventoryItemPrefab, transform.position, transform.rotation) as GameObject).GetComponent<InventoryItem>();
		giveToActor.Inventory.Add(item);
		return item;
	}
}
