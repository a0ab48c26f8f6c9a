/*
 * Counts the kills of one enemy type, saved as the EnemyType name. Each field is written under a
 * key equal to its name and read back from it.
 */
using System;
using Newtonsoft.Json.Linq;

namespace _DataPersistance.Plunge {

    [Serializable]
    public class EnemyTypeKilledStat : Stat {
        public EnemyType Type;
        public int Count;

        public override JObject ToJObject() {
            var obj = base.ToJObject();

            obj.Add("Type", Type.ToString());
            obj.Add("Count", Count);

            return obj;
        }

        public override void PopulateFromJObject(JToken token) {
            Type = (EnemyType)Enum.Parse(typeof(EnemyType), token.Value<string>("Type"));
            Count = token.Value<int>("Count");
        }
    }
}
