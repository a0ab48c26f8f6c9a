/*
 * Caches the buff text of one id for the selected language.
 */
namespace localization
{
    public class BuffItemCache : ItemCache<BuffText>
    {
        public BuffItemCache(string id) : base(id)
        {
        }

        protected override BuffText Fetch(PlungeTextController controller)
        {
            return controller.GetBuff(Id);
        }
    }
}
