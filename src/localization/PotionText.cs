/*
 * A potion's text in one language: the "potions" entry of its id in the language's text file.
 */
using System;

namespace localization
{
    [Serializable]
    public class PotionText
    {
        public string name;
        public string description;
    }
}
