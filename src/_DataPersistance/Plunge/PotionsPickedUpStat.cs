/*
 * Counts the potions picked up. Each field is written under a key equal to its name and read back
 * from it.
 */
using System;
using Newtonsoft.Json.Linq;

namespace _DataPersistance.Plunge {

    [Serializable]
    public class PotionsPickedUpStat : Stat {
        public int Count;

        public override JObject ToJObject() {
            var obj = base.ToJObject();

            obj.Add("Count", Count);

            return obj;
        }

        public override void PopulateFromJObject(JToken token) {
            Count = token.Value<int>("Count");
        }
    }
}
