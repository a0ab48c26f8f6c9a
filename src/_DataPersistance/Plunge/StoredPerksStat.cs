/*
 * Keeps the names of the perks the player has put into storage. Each field is written under a key
 * equal to its name and read back from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace _DataPersistance.Plunge {

    [Serializable]
    public class StoredPerksStat : Stat {
        public List<string> Perks = new List<string>();

        public override JObject ToJObject() {
            var obj = base.ToJObject();

            obj.Add("Perks", new JArray(Perks));

            return obj;
        }

        public override void PopulateFromJObject(JToken token) {
            Perks = token["Perks"].Values<string>().ToList();
        }
    }
}
