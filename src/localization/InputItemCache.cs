/*
 * Caches the input prompt text of one id for the selected language.
 */
namespace localization
{
    public class InputItemCache : ItemCache<InputText>
    {
        public InputItemCache(string id) : base(id)
        {
        }

        protected override InputText Fetch(PlungeTextController controller)
        {
            return controller.GetInput(Id);
        }
    }
}
