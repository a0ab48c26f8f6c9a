/*
 * Remembers the last chosen PlayerAvatars value, saved as its name under the "Character" key and
 * parsed back on load.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace _DataPersistance {

    /// <summary>
    /// The last selected avatar
    /// </summary>
    [Serializable]
    public class LastSelectedCharacterStat : Stat {
        /// <summary>
        /// The last selected avatar
        /// </summary>
        public PlayerAvatars Character;

        public override JObject ToJObject() {
            var obj = base.ToJObject();

            obj.Add("Character", Character.ToString());

            return obj;
        }

        public override void PopulateFromJObject(JToken token) {
            // Enum.Parse throws on a missing or unknown name, so a renamed PlayerAvatars member
            // makes older saved data fail to load.
            Character = (PlayerAvatars)Enum.Parse(typeof(PlayerAvatars), token.Value<string>("Character"));
        }
    }
}
