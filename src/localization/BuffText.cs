/*
 * A buff's text in one language: the "buffs" entry of its id in the language's text file. The
 * stack text is shown on the buff's icon.
 */
using System;

namespace localization
{
    [Serializable]
    public class BuffText
    {
        public string description;
        public string stackttext;
    }
}
