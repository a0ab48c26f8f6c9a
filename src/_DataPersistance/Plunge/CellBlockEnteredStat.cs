/*
 * Counts how often a cellblock has been entered. Each field is written under a key equal to its
 * name and read back from it.
 */
using System;
using Newtonsoft.Json.Linq;

namespace _DataPersistance.Plunge {

    [Serializable]
    public class CellBlockEnteredStat : Stat {
        public CellBlockType CellBlock;
        public int Count;

        public override JObject ToJObject() {
            var obj = base.ToJObject();

            obj.Add("CellBlock", CellBlock.ToString());
            obj.Add("Count", Count);

            return obj;
        }

        public override void PopulateFromJObject(JToken token) {
            CellBlock = (CellBlockType)Enum.Parse(typeof(CellBlockType), token.Value<string>("CellBlock"));
            Count = token.Value<int>("Count");
        }
    }
}
