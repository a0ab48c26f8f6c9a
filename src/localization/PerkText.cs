/*
 * A perk's text in one language: the "perks" entry of its id in the language's text file.
 */
using System;

namespace localization
{
    [Serializable]
    public class PerkText
    {
        public string name;
        public string description;
    }
}
