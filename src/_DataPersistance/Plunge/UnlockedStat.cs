/*
 * Records an unlockable that has been earned: its id, its UnlockableType name, and whether it
 * still waits for a full unlock. Each field is written under a key equal to its name and read back
 * from it.
 */
using System;
using Newtonsoft.Json.Linq;

namespace _DataPersistance.Plunge {

    [Serializable]
    public class UnlockedStat : Stat {
        public string Id;
        public string Type;
        public bool PendingFullUnlock;

        public override JObject ToJObject() {
            var obj = base.ToJObject();

            obj.Add("Id", Id);
            obj.Add("Type", Type);
            obj.Add("PendingFullUnlock", PendingFullUnlock);

            return obj;
        }

        public override void PopulateFromJObject(JToken token) {
            Id = token.Value<string>("Id");
            Type = token.Value<string>("Type");
            PendingFullUnlock = token.Value<bool>("PendingFullUnlock");
        }
    }
}
