// Stand-in for the InControl input library's device profiles and mappings: keyboard sources only.
using System;
using UnityEngine;

namespace InControl {
    public enum InputControlType {
        Action1, Action2, Action3, Action4, LeftBumper, RightBumper, Start, Select,
        LeftStickX, LeftStickY, RightStickY
    }

    /// <summary>
    /// A device description; InputManager makes a device of every non-abstract subclass.
    /// </summary>
    public abstract class UnityInputDeviceProfile {
        public string Name { get; protected set; }
        public string Meta { get; protected set; }
        /// <summary>Kept as data only: the stand-in engine runs on no named platform.</summary>
        public string[] SupportedPlatforms { get; protected set; }
        /// <summary>Kept as data: keys move at once, so there is nothing to smooth.</summary>
        public float Sensitivity { get; protected set; }
        public float LowerDeadZone { get; protected set; }
        public float UpperDeadZone { get; protected set; }
        public InputControlMapping[] ButtonMappings { get; protected set; }
        public InputControlMapping[] AnalogMappings { get; protected set; }

        protected static InputControlSource KeyCodeButton(params KeyCode[] keys) {
            return new KeyCodeButtonSource(keys);
        }

        protected static InputControlSource KeyCodeAxis(KeyCode negative, KeyCode positive) {
            return new KeyCodeAxisSource(negative, positive);
        }

        /// <summary>
        /// Magnitudes up to LowerDeadZone give 0, from UpperDeadZone 1, linear between; key values
        /// -1, 0, 1 stay exact.
        /// </summary>
        internal float ApplyDeadZone(float value) {
            float magnitude = Math.Abs(value);
            if (magnitude <= LowerDeadZone) return 0f;
            if (magnitude >= UpperDeadZone) return Math.Sign(value);
            return (magnitude - LowerDeadZone) / (UpperDeadZone - LowerDeadZone) * Math.Sign(value);
        }
    }

    public class InputControlMapping {
        public string Handle { get; set; }
        public InputControlType Target { get; set; }
        public InputControlSource Source { get; set; }
    }

    /// <summary>
    /// Where a mapping reads its value: this frame's keys, or the last frame's.
    /// </summary>
    public abstract class InputControlSource {
        internal abstract float GetValue(bool lastFrame);

        /// <summary>Whether the key is held (last frame: held but not just pressed, or just released).</summary>
        internal static bool Held(KeyCode key, bool lastFrame) {
            if (!lastFrame) return Input.GetKey(key);
            return (Input.GetKey(key) && !Input.GetKeyDown(key)) || Input.GetKeyUp(key);
        }
    }

    /// <summary>1 while any of its keys is held, else 0.</summary>
    sealed class KeyCodeButtonSource : InputControlSource {
        readonly KeyCode[] keys;

        internal KeyCodeButtonSource(KeyCode[] keys) { this.keys = keys; }

        internal override float GetValue(bool lastFrame) {
            foreach (KeyCode key in keys) {
                if (Held(key, lastFrame)) return 1f;
            }
            return 0f;
        }
    }

    /// <summary>-1 for the negative key, +1 for the positive, 0 for none or both.</summary>
    sealed class KeyCodeAxisSource : InputControlSource {
        readonly KeyCode negative, positive;

        internal KeyCodeAxisSource(KeyCode negative, KeyCode positive) {
            this.negative = negative;
            this.positive = positive;
        }

        internal override float GetValue(bool lastFrame) {
            return (Held(positive, lastFrame) ? 1f : 0f) - (Held(negative, lastFrame) ? 1f : 0f);
        }
    }
}
