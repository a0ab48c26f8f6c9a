/*
 * Caches the potion text of one id for the selected language.
 */
namespace localization
{
    public class PotionItemCache : ItemCache<PotionText>
    {
        public PotionItemCache(string id) : base(id)
        {
        }

        protected override PotionText Fetch(PlungeTextController controller)
        {
            return controller.GetPotion(Id);
        }
    }
}
