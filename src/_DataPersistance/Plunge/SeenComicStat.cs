/*
 * Marks a comic, by name, as seen. Each field is written under a key equal to its name and read
 * back from it.
 */
using System;
using Newtonsoft.Json.Linq;

namespace _DataPersistance.Plunge {

    [Serializable]
    public class SeenComicStat : Stat {
        public string ComicName;

        public override JObject ToJObject() {
            var obj = base.ToJObject();

            obj.Add("ComicName", ComicName);

            return obj;
        }

        public override void PopulateFromJObject(JToken token) {
            ComicName = token.Value<string>("ComicName");
        }
    }
}
