/*
 * A streak leaderboard row: the streak's id, its length and when it ended. ToJObject writes each
 * field under a key equal to its name, the form the server takes on PUT and returns on GET.
 */
using System;
using Newtonsoft.Json.Linq;

namespace _DataPersistance.Plunge.Online {

    [Serializable]
    public class StreakHighScoreEntry : OnlineHighScoreEntry {
        public string StreakId;
        public int Streaks;
        public DateTime? StreakEndTime;

        public JObject ToJObject() {
            return new JObject {
                {"PlayerTag", PlayerTag},
                {"StreakId", StreakId},
                {"Streaks", Streaks},
                {"StreakEndTime", StreakEndTime}
            };
        }
    }
}
