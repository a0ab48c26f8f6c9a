/*
 * Holds a list of quips; each one resolves its display text by Id through a lazily built cache and
 * carries a hint flag.
 */
using System.Collections.Generic;
using localization;
using UnityEngine;

[CreateAssetMenu(fileName = "Quip Collection" , menuName = "Data/Quips") ]
public class QuipCollectionData : ScriptableObject
{
    [System.Serializable]
    public class Quip
    {
        public string Id;
        QuipItemCache textDataCache;
        /// <summary>
        /// The cache is built from Id on first access and then reused; Text returns an empty string
        /// when no entry is found.
        /// </summary>
        BasicText textData
        {
            get
            {
                if (textDataCache == null)
                {
                    textDataCache = new QuipItemCache(Id);
                }
                return textDataCache.GetItem();
            }
        }
        public string Text {
            get
            {
                if (textData == null) return string.Empty;
                return textData.text;
            }
        }
        public bool Hint;
    }

    /// <summary>
    /// Still serialized as a public field; HideInInspector only keeps it out of the default
    /// inspector.
    /// </summary>
    [HideInInspector] public List<Quip> Quips = new List<Quip>();
}
