/*
 * Stores clear and death counts for a named floor pairing, written to JSON under keys matching the
 * field names and read back from the same keys.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace _DataPersistance {

    [Serializable]
    public class FloorPairingEndStat : Stat {
        //  Data
        public string PairingName;

        public int ClearCount;
        public int DeathCount;

        //  ---

        public override JObject ToJObject() {
            var obj = base.ToJObject();

            obj.Add("PairingName", PairingName);
            obj.Add("ClearCount", ClearCount);
            obj.Add("DeathCount", DeathCount);

            return obj;
        }

        /// <summary>
        /// Only the data keys are read, because the caller has already chosen this type before
        /// calling.
        /// </summary>
        public override void PopulateFromJObject(JToken token) {
            PairingName = token.Value<string>("PairingName");
            ClearCount = token.Value<int>("ClearCount");
            DeathCount = token.Value<int>("DeathCount");
        }
    }
}
