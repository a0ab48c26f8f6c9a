/*
 * Counts how often a perk, keyed by its name, has been received. Each field is written under a key
 * equal to its name and read back from it.
 */
using System;
using Newtonsoft.Json.Linq;

namespace _DataPersistance.Plunge {

    [Serializable]
    public class RecievedPerkStat : Stat {
        public string PerkName;
        public int Count;

        public override JObject ToJObject() {
            var obj = base.ToJObject();

            obj.Add("PerkName", PerkName);
            obj.Add("Count", Count);

            return obj;
        }

        public override void PopulateFromJObject(JToken token) {
            PerkName = token.Value<string>("PerkName");
            Count = token.Value<int>("Count");
        }
    }
}
