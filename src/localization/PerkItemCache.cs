/*
 * Caches the perk text of one id for the selected language.
 */
namespace localization
{
    public class PerkItemCache : ItemCache<PerkText>
    {
        public PerkItemCache(string id) : base(id)
        {
        }

        protected override PerkText Fetch(PlungeTextController controller)
        {
            return controller.GetPerk(Id);
        }
    }
}
