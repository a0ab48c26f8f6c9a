/*
 * Base for all stats: ToJObject starts every object with a "name" entry holding the runtime type
 * name, which subclasses extend, and each subclass reads its own fields.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace _DataPersistance {

    [Serializable]
    public abstract class Stat : IJsonSerializeable {
        public abstract void PopulateFromJObject(JToken token);

        /// <summary>
        /// The name of this Stat. Used in the Serialization process.
        /// </summary>
        public string Name {
            get {
                return GetType().Name;
            }
        }

        public virtual JObject ToJObject() {
            return new JObject {
                {"name", Name }
            };
        }
    }
}
