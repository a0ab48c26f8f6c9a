/*
 * Helpers to add, look up and query TileStatus components on a tile's GameObject.
 */
using System.Linq;
using UnityEngine;





public static class TileStatusExtensions {

	public static T ApplyTileStatus<T>(this TileBase tile, object source = null, StatusDurationType durationType = StatusDurationType.Turns, int duration = 1, TileStatusSeedInfo parameters = null) 
			where T: TileStatus
	{
	
		if(tile == null)
			return null as T;

		T status;
		// An existing status of type T or a subclass is only refreshed: Duration becomes duration
		// + 1, so 3 gives 4, and the existing source, type and seed info are kept.
		if(tile.TryToGetTileStatus(out status)){
			status.Duration = duration + 1;
		}else{
			if(durationType == StatusDurationType.Turns || durationType == StatusDurationType.Floor){
				// A Turns or Floor duration of zero or less adds nothing and returns null.
				if(duration <= 0)
					return null as T;
			}

			status = tile.gameObject.AddComponent<T>();
			if(status != null){
				// Fields are set right after AddComponent and before Unity calls Start, so
				// StartStatusEffect sees them.
				status.DurationType = durationType;
				status.StartingDuration = duration;
				status.Duration = duration;
				status.Source = source;
				status.SeedInfo = parameters;
			}	
		}

		return status;

	}


	public static TileStatus[] Statuses(this TileBase tile){
		return	tile == null ? 
					new TileStatus[0] :
					tile.GetComponents<TileStatus>();
	}

	public static bool TryToGetTileStatus<T>(this TileBase tiles, out T status)
		where T:TileStatus
	{
		// Returns the first match in component order when a tile holds several.
		status = tiles.Statuses().FirstOrDefault(s => s is T) as T;

		return status != null;
	}

	public static bool HasTileStatus(this TileBase tile){
		
		return tile.Statuses().Any();
	}

	public static bool HasTileStatus<T>(this TileBase tile)
		where T:TileStatus
	{
		return (tile.Statuses().FirstOrDefault(s => s is T) as T) != null;
	}
}
