/*
 * Groups stats into lists keyed by type name and converts the whole set to and from JSON. AddStat
 * files a stat under its runtime type name, and ToJObject writes one array per key. FromJObject
 * maps each key back to a type through StatExtensions.GetStatType, creates instances and lets each
 * fill itself from its array entry. Get and GetAll look up lists by the requested type's name, so
 * they only find stats filed under that exact name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace _DataPersistance {

    /// <summary>
    /// This class is responsible for keeping track of player progress data that will be serialized to JSON.
    /// The Generic type, specify where this Progress container should store Stats, this way objects don't retrieve
    /// data outside their local scope.
    /// </summary>
    [Serializable]
    public class Progress<Y> where Y : IJsonSerializeable {
        /// <summary>
        /// Stats will be stored that all be the same derived type. The key will be the Name
        /// of derived type, the value is a list of all instances.
        /// </summary>
        public Dictionary<string, List<Y>> Stats = new Dictionary<string, List<Y>>();

        public void AddStat<T>(T stat) where T : Y {
            // The runtime type is used, not T, so AddStat<Stat>(new FloorFeedbackStat()) files the
            // stat under "FloorFeedbackStat", where Get<FloorFeedbackStat>() finds it.
            var statName = stat.GetType().Name;
            var statList = GetStatType(statName);

            statList.Add(stat);
        }

        /// <summary>
        /// Returns a JSON Object representation of this class with immediate values serialized. Does not recursively
        /// gather all fields and their owners data. Stats have custom ToJObject methods for such need.
        /// This function is needed so that we can serialize Stats into their type using the Stat.ToJObject()
        /// method.
        /// </summary>
        public JObject ToJObject() {
            var obj = new JObject();

            // A key whose list is empty, including one created only by a lookup, is still written
            // as an empty array.
            foreach (var entry in Stats) {
                var arr = new JArray();
                foreach (var stat in entry.Value) {
                    arr.Add(stat.ToJObject());
                }

                obj.Add(entry.Key, arr);
            }

            return obj;
        }

        /// <summary>
        /// Returns a serializable Progress class using a JObject of this class.
        /// For each JToken in a JObject it uses the key as a Generic type and parses
        /// the array correctly.
        /// </summary>
        public static Progress<Y> FromJObject(JObject jObj) {
            var p = new Progress<Y>();

            foreach (JProperty prop in jObj.Properties()) {
                // Keys with no case in StatExtensions.GetStatType are skipped, so their saved
                // entries are left out of the result.
                var type = prop.Name.GetStatType();

                if (type == null) {
                    continue;
                }

                var values = new List<Y>();
                // A property whose value is not an array throws on this cast, and each matched
                // type needs a parameterless constructor and must be assignable to Y.
                foreach (JToken entry in (JArray)prop.Value) {
                    var newInstance = (Y)Activator.CreateInstance(type);
                    newInstance.PopulateFromJObject(entry);

                    values.Add(newInstance);
                }

                p.Stats.Add(prop.Name, values);
            }

            return p;
        }

        /// <summary>
        /// Returns the first stat of type T in this progress class. Returns null
        /// if the stat was not added to this Progress class of generic Y
        /// </summary>
        public T Get<T>() where T : Y {
            return Get<T>(query => true);
        }

        /// <summary>
        /// Returns the first instance of the Generic type in this Progress class.
        /// Optional Predicate functionality to specify the correct instance of this generic type.
        /// </summary>
        public T Get<T>(Predicate<T> query) where T : Y {
            var statName = typeof(T).Name;
            // Null entries are skipped before the predicate runs, and when nothing matches the
            // default of T is returned, which is null for class types.
            return (T)GetStatType(statName).FirstOrDefault(entry => (object)entry != null && query((T)entry));
        }

        public IEnumerable<T> GetAll<T>() where T : Y {
            var statName = typeof(T).Name;
            return GetStatType(statName).Where(s => (object)s != null).Cast<T>();
        }

        /// <summary>
        /// Gets a list of stats data with the Stat Name.
        /// </summary>
        private List<Y> GetStatType(string statType) {
            // A lookup for an unknown name adds an empty list, so even reads change Stats.
            if (!Stats.ContainsKey(statType)) {
                Stats.Add(statType, new List<Y>());
            }

            return Stats[statType];
        }
    }
}
