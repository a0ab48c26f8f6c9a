/*
 * A single line of text in one language: a "quips" or "other" entry in the language's text file.
 */
using System;

namespace localization
{
    [Serializable]
    public class BasicText
    {
        public string text;
    }
}
