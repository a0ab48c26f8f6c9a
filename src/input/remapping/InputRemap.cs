/*
 * One rebindable input and the key bound to it. An unbound input holds KeyCode.None and never
 * reports a press. ToString gives the key's name for the remapping buttons.
 */
using UnityEngine;

namespace input.remapping
{
    public class InputRemap
    {
        public InputType InputType { get; private set; }
        public KeyCode KeyCode { get; private set; }

        public InputRemap(InputType inputType, KeyCode keyCode)
        {
            InputType = inputType;
            KeyCode = keyCode;
        }

        public void SetKey(KeyCode keyCode)
        {
            KeyCode = keyCode;
        }

        public void Unbind()
        {
            KeyCode = KeyCode.None;
        }

        public bool GetKeyDown()
        {
            return KeyCode != KeyCode.None && Input.GetKeyDown(KeyCode);
        }

        public override string ToString()
        {
            return KeyCode.ToString();
        }
    }
}
