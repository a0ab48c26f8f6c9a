/*
 * Saves which KeyCode is bound to an input type, storing both enum values by their names rather
 * than their numeric values.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace _DataPersistance {

    [Serializable]
    public class InputRemappingStat : Stat {
        //  Data
        public input.remapping.InputType InputType;

        public KeyCode KeyCode;

        //  ---

        public override JObject ToJObject() {
            var obj = base.ToJObject();

            obj.Add("InputType", InputType.ToString());
            obj.Add("KeyCode", KeyCode.ToString());

            return obj;
        }

        public override void PopulateFromJObject(JToken token) {
            // Enum.Parse is case-sensitive here and throws if a saved name is no longer a member,
            // for example after an enum member is renamed.
            InputType = (input.remapping.InputType)Enum.Parse(typeof(input.remapping.InputType), token.Value<string>("InputType"));
            KeyCode = (KeyCode)Enum.Parse(typeof(KeyCode), token.Value<string>("KeyCode"));
        }
    }
}
