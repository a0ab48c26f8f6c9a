/*
 * Counts the pickups grabbed of one PickupItemType, saved as its name. Each field is written under
 * a key equal to its name and read back from it.
 */
using System;
using Newtonsoft.Json.Linq;

namespace _DataPersistance.Plunge {

    [Serializable]
    public class PickupGrabbedStat : Stat {
        public PickupItemType Type;
        public int Count;

        public override JObject ToJObject() {
            var obj = base.ToJObject();

            obj.Add("Type", Type.ToString());
            obj.Add("Count", Count);

            return obj;
        }

        public override void PopulateFromJObject(JToken token) {
            Type = (PickupItemType)Enum.Parse(typeof(PickupItemType), token.Value<string>("Type"));
            Count = token.Value<int>("Count");
        }
    }
}
