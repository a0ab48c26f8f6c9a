/*
 * Marks a cellblock as completed, saved as the CellBlockType name. Each field is written under a
 * key equal to its name and read back from it.
 */
using System;
using Newtonsoft.Json.Linq;

namespace _DataPersistance.Plunge {

    [Serializable]
    public class CellBlockCompletedStat : Stat {
        public CellBlockType CellBlock;

        public override JObject ToJObject() {
            var obj = base.ToJObject();

            obj.Add("CellBlock", CellBlock.ToString());

            return obj;
        }

        public override void PopulateFromJObject(JToken token) {
            CellBlock = (CellBlockType)Enum.Parse(typeof(CellBlockType), token.Value<string>("CellBlock"));
        }
    }
}
