/*
 * Serves the game's text in the selected language. Languages lists the languages on offer, which
 * the language screen steps through; until one is selected the first is used. Load(PlungeText)
 * selects a language and saves the choice as SelectedLocalizationStat, and Load(string) selects
 * the saved one again at start-up. An id with no entry gives back text made of the id itself.
 */
using System.Collections.Generic;
using System.Linq;
using _DataPersistance.Plunge;
using localization.scriptableObjects;

namespace localization
{
    public class PlungeTextController : Singleton<PlungeTextController>
    {
        public List<PlungeText> Languages = new List<PlungeText>();

        private PlungeText _Selected;

        public PlungeText Current => _Selected != null ? _Selected : Languages.FirstOrDefault();

        /// <summary>
        /// The code of the language saved as selected, or null when none has been chosen yet.
        /// </summary>
        public string GetSavedSlectedLanguageSelected()
        {
            var stat = Singleton<ProgressionController>.Instance.GetStat<SelectedLocalizationStat>();
            return stat == null ? null : stat.Language;
        }

        public void Load(string language)
        {
            _Selected = Languages.FirstOrDefault(l => l.Language == language);
        }

        public void Load(PlungeText language)
        {
            _Selected = language;

            var progression = Singleton<ProgressionController>.Instance;
            var stat = progression.GetStat<SelectedLocalizationStat>();
            if (stat == null)
            {
                stat = new SelectedLocalizationStat();
                progression.AddStat(stat);
            }

            stat.Language = language.Language;
            progression.SaveProgress();
        }

        public PotionText GetPotion(string id)
        {
            return Get<PotionText>("potions", id) ?? new PotionText { name = id, description = id };
        }

        public PerkText GetPerk(string id)
        {
            return Get<PerkText>("perks", id) ?? new PerkText { name = id, description = id };
        }

        public BuffText GetBuff(string id)
        {
            return Get<BuffText>("buffs", id) ?? new BuffText { description = id, stackttext = id };
        }

        public InputText GetInput(string id)
        {
            return Get<InputText>("inputs", id) ?? new InputText { buttonlabel = id, postbuttonlabel = id, iconlabel = id };
        }

        public BasicText GetQuip(string id)
        {
            return Get<BasicText>("quips", id) ?? new BasicText { text = id };
        }

        public AvatarText GetAvatar(string id)
        {
            return Get<AvatarText>("avatars", id) ?? new AvatarText { avatarname = id, prisonernumber = id };
        }

        public BasicText GetOther(string id)
        {
            return Get<BasicText>("other", id) ?? new BasicText { text = id };
        }

        private T Get<T>(string section, string id) where T : class
        {
            var language = Current;
            return language == null || id == null ? null : language.Get<T>(section, id);
        }
    }
}
