/*
 * One language the game offers. Language is its code: it names the language's text file,
 * localization/<Language>.json beside the game, and is what the save remembers as the selected
 * language. The file holds one section per kind of text ("potions", "perks", "buffs", "inputs",
 * "quips", "avatars", "other"), each mapping an id to its entry; it is read on first use.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace localization.scriptableObjects
{
    [CreateAssetMenu(fileName = "PlungeText", menuName = "Data/Plunge Text")]
    public class PlungeText : ScriptableObject
    {
        public string Language;

        private JObject _Text;

        /// <summary>
        /// The entry with this id in the named section, or null when the file has none.
        /// </summary>
        public T Get<T>(string section, string id) where T : class
        {
            if (_Text == null)
            {
                _Text = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "localization", Language + ".json")));
            }

            var entry = _Text[section]?[id];
            return entry == null ? null : entry.ToObject<T>();
        }
    }
}
