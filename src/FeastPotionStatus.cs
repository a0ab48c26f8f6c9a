/*
 * Scatters Health pickups, then Armor pickups, on usable tiles around the actor when the status
 * starts, with counts scaled by potency and each spawn delayed 0.2 seconds more than the last.
 */
using System.Linq;
using Assets.Scripts.Utilites;

public class FeastPotionStatus : PotionStatus
{
    public MinMaxInt MeatRange = new MinMaxInt(1,2);
    public MinMaxInt ArmorRange = new MinMaxInt(0,2);
    public int Radius = 6;
    private float _DelayBetweenSpawns = 0.2f;

    protected override void StartStatusEffect()
    {
        base.StartStatusEffect();

        if (Actor.DominateSpace == null)
        {
            return;
        }

        // Truncated after scaling: a roll of 2 with a 1.5 multiplier gives 3, while a roll of 1
        // with 0.5 gives 0.
        var healthToSpawn = (int)(MeatRange.Random() * PotencyMultiplier);
        var armorToSpawn = (int)(ArmorRange.Random() * PotencyMultiplier);

        var tiles = ((TileBase)Actor.DominateSpace).GetTilesInRadius(Radius).Where(t=>t.CanMoveInto()).ToList();
        tiles.Shuffle();

        float delay = 0;
        foreach(var t in tiles)
        {
            PickupItemType type;
            if (healthToSpawn > 0)
            {
                type = PickupItemType.Health;
                healthToSpawn--;
            }
            else if (armorToSpawn > 0)
            {
                type = PickupItemType.Armor;
                armorToSpawn--;
            }
            else
            {
                // Stops once both counts reach zero; if there are fewer usable tiles than pickups,
                // the rest never spawn.
                break;
            }

            GameInfo.StartChildCoroutine(Singleton<ActorFactory>.Instance.SpawnPickup(type, t, Actor.ActorPosition, delay));
            delay += _DelayBetweenSpawns;
        }
    }
}
