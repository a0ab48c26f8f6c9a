/*
 * Holds a current Streak record and a list of further Streak records, each with an id, a count and
 * a nullable end time.
 */
using System;
using System.Collections.Generic;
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

        public override void PopulateFromJObject(JToken token) {
        }
    }
}
