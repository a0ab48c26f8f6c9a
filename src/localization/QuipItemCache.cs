/*
 * Caches the quip text of one id for the selected language.
 */
namespace localization
{
    public class QuipItemCache : ItemCache<BasicText>
    {
        public QuipItemCache(string id) : base(id)
        {
        }

        protected override BasicText Fetch(PlungeTextController controller)
        {
            return controller.GetQuip(Id);
        }
    }
}
