// Stand-in for the InControl input library's InputManager: finds the program's device profiles and makes a device of each.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace InControl {
    public static class InputManager {
        public static event Action<InputDevice> OnDeviceAttached;
        public static event Action<InputDevice> OnDeviceDetached;
        public static event Action<InputDevice> OnActiveDeviceChanged;

        static List<InputDevice> devices;
        static InputDevice activeDevice;

        /// <summary>
        /// The keyboard device (else the first). Devices are made on the first read: each raises
        /// OnDeviceAttached, then setting the active one raises OnActiveDeviceChanged.
        /// </summary>
        public static InputDevice ActiveDevice {
            get {
                if (devices == null) Setup();
                return activeDevice;
            }
        }

        /// <summary>
        /// Starts over (for tests): no devices, no event handlers.
        /// </summary>
        public static void Reset() {
            devices = null;
            activeDevice = null;
            OnDeviceAttached = null;
            OnDeviceDetached = null;
            OnActiveDeviceChanged = null;
        }

        static void Setup() {
            devices = new List<InputDevice>();
            foreach (Type type in ProfileTypes()) {
                devices.Add(new InputDevice((UnityInputDeviceProfile)Activator.CreateInstance(type)));
            }
            // SupportedPlatforms is not checked: the stand-in engine runs on no named platform.
            InputDevice active = devices.Find(d => string.Equals(d.Name, "Keyboard", StringComparison.OrdinalIgnoreCase));
            if (active == null && devices.Count > 0) active = devices[0];
            foreach (InputDevice device in devices.ToArray()) {
                if (OnDeviceAttached != null) OnDeviceAttached(device);
            }
            activeDevice = active;
            if (active != null && OnActiveDeviceChanged != null) OnActiveDeviceChanged(active);
        }

        /// <summary>
        /// Non-abstract subclasses of UnityInputDeviceProfile in the loaded assemblies that can
        /// hold one (this one and those referencing it), sorted by name.
        /// </summary>
        static List<Type> ProfileTypes() {
            Assembly own = typeof(UnityInputDeviceProfile).Assembly;
            string ownName = own.GetName().Name;
            List<Type> found = new List<Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
                if (assembly != own && Array.Find(assembly.GetReferencedAssemblies(), n => n.Name == ownName) == null) continue;
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type type in types) {
                    if (type != null && !type.IsAbstract && type.IsSubclassOf(typeof(UnityInputDeviceProfile))
                        && type.GetConstructor(Type.EmptyTypes) != null) found.Add(type);
                }
            }
            found.Sort((a, b) => string.CompareOrdinal(a.FullName, b.FullName));
            return found;
        }
    }
}
