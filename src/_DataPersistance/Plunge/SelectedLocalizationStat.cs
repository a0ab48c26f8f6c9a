/*
 * Remembers the name of the language the player selected. Each field is written under a key equal
 * to its name and read back from it.
 */
using System;
using Newtonsoft.Json.Linq;

namespace _DataPersistance.Plunge {

    [Serializable]
    public class SelectedLocalizationStat : Stat {
        public string Language;

        public override JObject ToJObject() {
            var obj = base.ToJObject();

            obj.Add("Language", Language);

            return obj;
        }

        public override void PopulateFromJObject(JToken token) {
            Language = token.Value<string>("Language");
        }
    }
}
