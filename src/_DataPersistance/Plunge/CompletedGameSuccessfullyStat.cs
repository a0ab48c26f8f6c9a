/*
 * Counts won games and keeps the ids of the characters that have won one. Each field is written
 * under a key equal to its name and read back from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace _DataPersistance.Plunge {

    [Serializable]
    public class CompletedGameSuccessfullyStat : Stat {
        public int Count;
        public List<string> Characters = new List<string>();

        public override JObject ToJObject() {
            var obj = base.ToJObject();

            obj.Add("Count", Count);
            obj.Add("Characters", new JArray(Characters));

            return obj;
        }

        public override void PopulateFromJObject(JToken token) {
            Count = token.Value<int>("Count");
            Characters = token["Characters"].Values<string>().ToList();
        }
    }
}
