/*
 * Builds a feedback summary for each loaded floor pairing and writes it as JSON to feedback.dat
 * under persistentDataPath. For each pairing it collects the player feedback stats with a matching
 * name and averages the ratings. It joins the custom comments and adds the clear and death counts
 * of the first matching end stat.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FeedbackExporter : Singleton<FeedbackExporter>
{
    public void ExportFeedback()
    {
        var feedbackStats = ProgressController.Instance.GetStats<_DataPersistance.FloorFeedbackStat>();
        var deathClearStats = ProgressController.Instance.GetStats<_DataPersistance.FloorPairingEndStat>();
        var exportPack = new List<FeedbackExportData>();
        foreach (var pairData in CellBlockController.Instance.LoadedFloorPairingData)
        {
            if (pairData == null)
                continue;
            var name = pairData.name;
            // Stats are matched by PairingName; a pairing with no end stat records 0 clears and 0
            // deaths.
            var stats = feedbackStats.Where(s => s.PairingName == name);
            var deathClear = deathClearStats.FirstOrDefault(s => s.PairingName == name);
            var data = new FeedbackExportData()
            {
                PairingName = name,
                ClearCount = deathClear != null ? deathClear.ClearCount : 0,
                DeathCount = deathClear != null ? deathClear.DeathCount : 0
            };
            // The sums go into int fields, so the division truncates: ratings of 4 and 5 sum to 9,
            // and 9 / 2 gives 4. With no stats amount stays 0, the division is skipped and every
            // average stays 0.
            var amount = 0;
            foreach (var stat in stats)
            {
                data.OverallChallengeAverage += stat.OverallChallenge;
                data.LayoutImpressionAverage += stat.LayoutImpression;
                data.EnemyChallegeAverage += stat.EnemyChallege;
                data.FairnessAverage += stat.Fairness;
                // Each non-empty comment is followed by ";", so the joined text ends with a
                // separator.
                if (!string.IsNullOrEmpty(stat.CustomFeedback))
                    data.CustomFeedback += stat.CustomFeedback + ";";
                amount += 1;
            }

            if (amount != 0)
            {
                data.OverallChallengeAverage /= amount;
                data.LayoutImpressionAverage /= amount;
                data.EnemyChallegeAverage /= amount;
                data.FairnessAverage /= amount;
            }

            exportPack.Add(data);
        }

        SavedDataManager.SaveJson(Application.persistentDataPath + "/feedback.dat", exportPack);
    }


    /// <summary>
    /// The record written for each pairing; the averages are whole numbers.
    /// </summary>
    public class FeedbackExportData
    {
        public string PairingName;
        public int ClearCount;
        public int DeathCount;
        public int OverallChallengeAverage;
        public int LayoutImpressionAverage;
        public int EnemyChallegeAverage;
        public int FairnessAverage;
        public string CustomFeedback = "";
    }
}
