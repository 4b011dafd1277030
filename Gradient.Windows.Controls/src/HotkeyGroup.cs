/*
 * Holds a hotkey as main keys plus modifier flags and builds its display text once, in the
 * constructor. The text is the modifier prefix followed by the keys joined with "+", so keys A and
 * B with Control|Shift give "Ctrl+Shift+A+B".
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Input;
using Point = System.Windows.Point;

namespace Gradient.Windows.Controls
{
    public class HotkeyGroup
    {
        public HotkeyGroup(Key[] keys) : this(keys, ModifierKeys.None)
        {

        } 

        public HotkeyGroup(Key[] keys, ModifierKeys modifiers)
        {
            // The array is stored as given, but KeyText is computed now, so later edits to the
            // array do not change the text.
            this.Keys = keys;
            this.Modifiers = modifiers;
            var mainKeys = String.Join<Key>("+", this.Keys);
            this.KeyText = HotkeyGroup.GetModifierString(modifiers) + mainKeys;
        }

        public string KeyText
        {
            get;
            private set;
        }

        public Key[] Keys
        {
            get;
            private set;
        }

        public ModifierKeys Modifiers
        {
            get;
            private set;
        }

        private static string GetModifierString(ModifierKeys keys)
        {
            // Any combination that includes the Windows flag gets no prefix at all, so
            // Control|Windows shows only the keys.
            if (keys == ModifierKeys.None || (keys & ModifierKeys.Windows) == ModifierKeys.Windows)
            {
                return String.Empty;                
            }

            // Prefixes always come in Ctrl, Shift, Alt order, however the flags were combined.
            var output = string.Empty;
            if ((keys & ModifierKeys.Control) == ModifierKeys.Control)
            {
                output += "Ctrl+";
            }

            if ((keys & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                output += "Shift+";
            }

            if ((keys & ModifierKeys.Alt) == ModifierKeys.Alt)
            {
                output += "Alt+";
            }

            return output;           
        }
    }
}
