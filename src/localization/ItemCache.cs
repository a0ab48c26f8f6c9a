/*
 * Keeps the text item of one id and fetches it again only when the selected language changes.
 */
using localization.scriptableObjects;

namespace localization
{
    public abstract class ItemCache<T> where T : class
    {
        protected readonly string Id;
        private PlungeText _Language;
        private T _Item;

        protected ItemCache(string id)
        {
            Id = id;
        }

        protected abstract T Fetch(PlungeTextController controller);

        public T GetItem()
        {
            var controller = Singleton<PlungeTextController>.Instance;
            if (_Item == null || _Language != controller.Current)
            {
                _Language = controller.Current;
                _Item = Fetch(controller);
            }

            return _Item;
        }
    }
}
