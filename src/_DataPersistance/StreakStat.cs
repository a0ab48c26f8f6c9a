/*
 * Holds a current Streak record and a list of further Streak records, each with an id, a count and
 * a nullable end time. Current and each pending record are written under keys equal to the field
 * names and read back from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace _DataPersistance {

    [Serializable]
    public class StreakStat : Stat {

        [Serializable]
        public class Streak {
            public string StreakId;
            public int Count;
            /// <summary>
            /// If this Streak is inactive, what time did it end.
            /// </summary>
            public DateTime? StreakEndTime;
        }

        public Streak Current;
        public List<Streak> PendingServerUpdates = new List<Streak>();

        public override JObject ToJObject() {
            var obj = base.ToJObject();

            obj.Add("Current", Current == null ? null : JObject.FromObject(Current));
            obj.Add("PendingServerUpdates", JArray.FromObject(PendingServerUpdates));

            return obj;
        }

        public override void PopulateFromJObject(JToken token) {
            Current = token["Current"]?.ToObject<Streak>();
            PendingServerUpdates = token["PendingServerUpdates"].Select(s => s.ToObject<Streak>()).ToList();
        }
    }
}
