/*
 * Holds the player's saved stats in one Progress<Stat> and keeps it in progress.dat under
 * persistentDataPath. LoadProgress replaces the stats with the file's contents, or starts empty
 * when there is no file; SaveProgress writes them all back. Clear empties the stats in memory only,
 * so the file changes at the next save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace _DataPersistance.Plunge {

    public class ProgressionController : Singleton<ProgressionController> {
        const string SaveFileName = "progress.dat";

        private Progress<Stat> _Progress = new Progress<Stat>();

        private string SavePath {
            get {
                return Path.Combine(Application.persistentDataPath, SaveFileName);
            }
        }

        public void LoadProgress() {
            if (!File.Exists(SavePath)) {
                _Progress = new Progress<Stat>();
                return;
            }

            _Progress = Progress<Stat>.FromJObject(JObject.Parse(File.ReadAllText(SavePath)));
        }

        public void SaveProgress() {
            File.WriteAllText(SavePath, _Progress.ToJObject().ToString());
        }

        public void Clear() {
            _Progress = new Progress<Stat>();
        }

        public void AddStat<T>(T stat) where T : Stat {
            _Progress.AddStat(stat);
        }

        public T GetStat<T>() where T : Stat {
            return _Progress.Get<T>();
        }

        public T GetStat<T>(Predicate<T> query) where T : Stat {
            return _Progress.Get(query);
        }

        public List<T> GetStats<T>() where T : Stat {
            return _Progress.GetAll<T>().ToList();
        }

        public List<T> GetStats<T>(Predicate<T> query) where T : Stat {
            return _Progress.GetAll<T>().Where(stat => query(stat)).ToList();
        }

        public bool StatMatch<T>(Predicate<T> query) where T : Stat {
            return GetStat(query) != null;
        }
    }
}
