// Stand-in for the InControl input library's devices and controls: values read from the engine's keyboard when asked.
using System;

namespace InControl {
    public class InputDevice {
        readonly UnityInputDeviceProfile profile;

        public string Name { get; private set; }
        public InputControl Action1 { get; private set; }
        public InputControl Action2 { get; private set; }
        public InputControl Action3 { get; private set; }
        public InputControl Action4 { get; private set; }
        public InputControl LeftBumper { get; private set; }
        public InputControl RightBumper { get; private set; }
        /// <summary>The left stick: X from LeftStickX, Y from LeftStickY.</summary>
        public TwoAxisInputControl Direction { get; private set; }

        internal InputDevice(UnityInputDeviceProfile profile) {
            this.profile = profile;
            Name = profile.Name;
            Action1 = new InputControl(this, InputControlType.Action1);
            Action2 = new InputControl(this, InputControlType.Action2);
            Action3 = new InputControl(this, InputControlType.Action3);
            Action4 = new InputControl(this, InputControlType.Action4);
            LeftBumper = new InputControl(this, InputControlType.LeftBumper);
            RightBumper = new InputControl(this, InputControlType.RightBumper);
            Direction = new TwoAxisInputControl(this, InputControlType.LeftStickX, InputControlType.LeftStickY);
        }

        /// <summary>
        /// The target's value this frame (or the last): of all mappings to it the largest magnitude
        /// wins; analog mappings go through the profile's dead zone.
        /// </summary>
        internal float Value(InputControlType target, bool lastFrame) {
            float button = Strongest(profile.ButtonMappings, target, lastFrame);
            float analog = profile.ApplyDeadZone(Strongest(profile.AnalogMappings, target, lastFrame));
            return Math.Abs(analog) > Math.Abs(button) ? analog : button;
        }

        static float Strongest(InputControlMapping[] mappings, InputControlType target, bool lastFrame) {
            float best = 0f;
            if (mappings == null) return best;
            foreach (InputControlMapping mapping in mappings) {
                if (mapping == null || mapping.Target != target || mapping.Source == null) continue;
                float value = mapping.Source.GetValue(lastFrame);
                if (Math.Abs(value) > Math.Abs(best)) best = value;
            }
            return best;
        }
    }

    /// <summary>
    /// One target of a device. With one key mapped, IsPressed/WasPressed/WasReleased are that
    /// key's GetKey/GetKeyDown/GetKeyUp.
    /// </summary>
    public class InputControl {
        readonly InputDevice device;
        readonly InputControlType target;

        internal InputControl(InputDevice device, InputControlType target) {
            this.device = device;
            this.target = target;
        }

        public bool IsPressed { get { return device.Value(target, false) != 0f; } }
        public bool WasPressed { get { return IsPressed && device.Value(target, true) == 0f; } }
        public bool WasReleased { get { return !IsPressed && device.Value(target, true) != 0f; } }
    }

    public class TwoAxisInputControl {
        readonly InputDevice device;
        readonly InputControlType xTarget, yTarget;

        internal TwoAxisInputControl(InputDevice device, InputControlType xTarget, InputControlType yTarget) {
            this.device = device;
            this.xTarget = xTarget;
            this.yTarget = yTarget;
        }

        public float X { get { return device.Value(xTarget, false); } }
        public float Y { get { return device.Value(yTarget, false); } }
    }
}
