/*
 * One row of an online leaderboard: the player's tag and the place the server ranked it at.
 */
using System;

namespace _DataPersistance.Plunge.Online {

    [Serializable]
    public class OnlineHighScoreEntry {
        public string PlayerTag;
        public int Placement;
    }
}
