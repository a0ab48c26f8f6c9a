/*
 * Holds the keyboard keys for the four diagonal moves. They start on Q (up-left), E (up-right),
 * D (down-right) and A (down-left); InitKeyboardMapping then applies the bindings saved as
 * InputRemappingStat, and SaveBindings writes the current ones back into the save. Keys that
 * already have a fixed meaning (confirm, cancel/settings, drink potion, and Ctrl, which holds
 * movement back for the debug hotkeys) cannot be bound.
 */
using System.Collections.Generic;
using System.Linq;
using _DataPersistance;
using _DataPersistance.Plunge;
using UnityEngine;

namespace input.remapping
{
    public class InputRemapController : Singleton<InputRemapController>
    {
        private static readonly Dictionary<InputType, KeyCode> DefaultKeys = new Dictionary<InputType, KeyCode>
        {
            { InputType.move_key_Upleft, KeyCode.Q },
            { InputType.move_key_UpRight, KeyCode.E },
            { InputType.move_key_DownRight, KeyCode.D },
            { InputType.move_key_DownLeft, KeyCode.A }
        };

        private static readonly KeyCode[] BlackList =
        {
            KeyCode.None,
            KeyCode.Return,
            KeyCode.Escape,
            KeyCode.Space,
            KeyCode.LeftControl,
            KeyCode.RightControl
        };

        private readonly Dictionary<InputType, InputRemap> _Remaps =
            DefaultKeys.ToDictionary(entry => entry.Key, entry => new InputRemap(entry.Key, entry.Value));

        public InputRemap UpLeft => this[InputType.move_key_Upleft];
        public InputRemap UpRight => this[InputType.move_key_UpRight];
        public InputRemap DownRight => this[InputType.move_key_DownRight];
        public InputRemap DownLeft => this[InputType.move_key_DownLeft];

        public InputRemap this[InputType inputType] => _Remaps[inputType];

        public bool InBlackList(KeyCode keyCode)
        {
            return BlackList.Contains(keyCode);
        }

        public void InitKeyboardMapping()
        {
            foreach (var stat in Singleton<ProgressionController>.Instance.GetStats<InputRemappingStat>())
            {
                this[stat.InputType].SetKey(stat.KeyCode);
            }
        }

        public void RestoreDefaults()
        {
            foreach (var entry in DefaultKeys)
            {
                this[entry.Key].SetKey(entry.Value);
            }
        }

        public void SaveBindings()
        {
            var progression = Singleton<ProgressionController>.Instance;
            foreach (var remap in _Remaps.Values)
            {
                var stat = progression.GetStat<InputRemappingStat>(s => s.InputType == remap.InputType);
                if (stat == null)
                {
                    stat = new InputRemappingStat { InputType = remap.InputType };
                    progression.AddStat(stat);
                }

                stat.KeyCode = remap.KeyCode;
            }

            progression.SaveProgress();
        }
    }
}
