/*
 * Records one player's feedback on a floor pairing: a pairing name, a creation time, four integer
 * scores and free text. ToJObject writes each field under a key equal to its field name, after the
 * base "name" entry. PopulateFromJObject reads those same keys back, so the two key lists must
 * stay identical or saved values stop loading.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace _DataPersistance {

    [Serializable]
    public class FloorFeedbackStat : Stat {
        //  Data
        public string PairingName;

        public DateTime CreationTime;
        public int OverallChallenge;
        public int LayoutImpression;
        public int EnemyChallege;
        public int Fairness;
        public string CustomFeedback;

        //  ---

        public override JObject ToJObject() {
            // Starting from the base object keeps the "name" entry first, ahead of the feedback
            // fields appended below.
            var obj = base.ToJObject();

            obj.Add("PairingName", PairingName);
            obj.Add("CreationTime", CreationTime);
            obj.Add("OverallChallenge", OverallChallenge);
            obj.Add("LayoutImpression", LayoutImpression);
            // The key keeps the field's spelling, and changing this string alone would stop older
            // saved data from filling the field.
            obj.Add("EnemyChallege", EnemyChallege);
            obj.Add("Fairness", Fairness);
            obj.Add("CustomFeedback", CustomFeedback);

            return obj;
        }

        public override void PopulateFromJObject(JToken token) {
            PairingName = token.Value<string>("PairingName");
            CreationTime = token.Value<DateTime>("CreationTime");
            OverallChallenge = token.Value<int>("OverallChallenge");
            LayoutImpression = token.Value<int>("LayoutImpression");
            EnemyChallege = token.Value<int>("EnemyChallege");
            Fairness = token.Value<int>("Fairness");
            CustomFeedback = token.Value<string>("CustomFeedback");
        }
    }
}
