/*
 * An input prompt's labels in one language: the "inputs" entry of its id in the language's text
 * file. The icon label is shown on the default gamepad icon.
 */
using System;

namespace localization
{
    [Serializable]
    public class InputText
    {
        public string buttonlabel;
        public string postbuttonlabel;
        public string iconlabel;
    }
}
