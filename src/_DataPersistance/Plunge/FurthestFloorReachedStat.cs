/*
 * Keeps the highest floor number reached in a cellblock. Each field is written under a key equal
 * to its name and read back from it.
 */
using System;
using Newtonsoft.Json.Linq;

namespace _DataPersistance.Plunge {

    [Serializable]
    public class FurthestFloorReachedStat : Stat {
        public CellBlockType CellBlock;
        public int FloorNumberReached;

        public override JObject ToJObject() {
            var obj = base.ToJObject();

            obj.Add("CellBlock", CellBlock.ToString());
            obj.Add("FloorNumberReached", FloorNumberReached);

            return obj;
        }

        public override void PopulateFromJObject(JToken token) {
            CellBlock = (CellBlockType)Enum.Parse(typeof(CellBlockType), token.Value<string>("CellBlock"));
            FloorNumberReached = token.Value<int>("FloorNumberReached");
        }
    }
}
