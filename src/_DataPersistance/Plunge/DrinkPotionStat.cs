/*
 * Counts how often a potion, keyed by its name, has been drunk. Each field is written under a key
 * equal to its name and read back from it.
 */
using System;
using Newtonsoft.Json.Linq;

namespace _DataPersistance.Plunge {

    [Serializable]
    public class DrinkPotionStat : Stat {
        public string PotionName;
        public int Count;

        public override JObject ToJObject() {
            var obj = base.ToJObject();

            obj.Add("PotionName", PotionName);
            obj.Add("Count", Count);

            return obj;
        }

        public override void PopulateFromJObject(JToken token) {
            PotionName = token.Value<string>("PotionName");
            Count = token.Value<int>("Count");
        }
    }
}
