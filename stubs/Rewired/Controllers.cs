// Stand-in for Rewired's controllers: the keyboard and the mouse, read from the engine stand-in's
// device state (UnityEngine.Input). The host has no gamepad, so no Joystick is ever connected.
using System;
using UnityEngine;

namespace Rewired
{
    public abstract class Controller
    {
        public int id { get; internal set; }
        public ControllerType type { get; internal set; }
        public string hardwareIdentifier { get; internal set; }
        public string mapTypeString { get { return type + "Map"; } }

        /// The element's value now, or last frame: keys and buttons 1 or 0; mouse axes the movement.
        internal abstract float Value(ControllerElementType elementType, int elementId, bool lastFrame);
        internal abstract string ElementName(int elementId);
        /// The first element pressed this frame, or -1.
        internal abstract int FirstButtonDown();
        internal abstract bool Active();

        internal static float KeyValue(KeyCode key, bool lastFrame)
        {
            // Held last frame: held now and not pressed this frame, or released this frame.
            bool held = lastFrame ? (Input.GetKey(key) && !Input.GetKeyDown(key)) || Input.GetKeyUp(key) : Input.GetKey(key);
            return held ? 1f : 0f;
        }
    }

    public sealed class Keyboard : Controller
    {
        static readonly KeyCode[] keys = Array.FindAll((KeyCode[])Enum.GetValues(typeof(KeyCode)), k => k != KeyCode.None && k < KeyCode.Mouse0);

        internal Keyboard() { type = ControllerType.Keyboard; hardwareIdentifier = "Keyboard"; }

        // A keyboard element's id is its KeyCode.
        internal override float Value(ControllerElementType elementType, int elementId, bool lastFrame) { return KeyValue((KeyCode)elementId, lastFrame); }
        internal override int FirstButtonDown()
        {
            foreach (KeyCode k in keys) if (Input.GetKeyDown(k)) return (int)k;
            return -1;
        }
        internal override bool Active()
        {
            foreach (KeyCode k in keys) if (Input.GetKey(k)) return true;
            return false;
        }
        internal override string ElementName(int elementId)
        {
            string s = ((KeyCode)elementId).ToString();
            if (s.StartsWith("Alpha")) return s.Substring(5);
            var b = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (i > 0 && char.IsUpper(s[i]) && char.IsLower(s[i - 1])) b.Append(' ');
                b.Append(s[i]);
            }
            return b.ToString();
        }
    }

    /// Elements: axis 0 is horizontal and 1 vertical movement; buttons 2 to 8 are Mouse0 to Mouse6.
    public sealed class Mouse : Controller
    {
        /// A mouse axis gives the movement since the last frame in pixels times this, as the engine's
        /// "Mouse X"/"Mouse Y" axes do by default.
        internal const float AxisSensitivity = 0.1f;
        static readonly string[] names = { "Mouse Horizontal", "Mouse Vertical", "Left Mouse Button", "Right Mouse Button",
            "Mouse Button 3", "Mouse Button 4", "Mouse Button 5", "Mouse Button 6", "Mouse Button 7" };

        internal Mouse() { type = ControllerType.Mouse; hardwareIdentifier = "Mouse"; }

        internal override float Value(ControllerElementType elementType, int elementId, bool lastFrame)
        {
            if (elementType == ControllerElementType.Button) return KeyValue(KeyCode.Mouse0 + (elementId - 2), lastFrame);
            // The movement of the frame before is gone; a mouse axis counts as still then.
            if (lastFrame) return 0f;
            return (elementId == 0 ? Input.MouseDelta.x : Input.MouseDelta.y) * AxisSensitivity;
        }
        internal override int FirstButtonDown()
        {
            for (int i = 0; i < 7; i++) if (Input.GetKeyDown(KeyCode.Mouse0 + i)) return i + 2;
            return -1;
        }
        internal override bool Active()
        {
            for (int i = 0; i < 7; i++) if (Input.GetKey(KeyCode.Mouse0 + i)) return true;
            return Input.MouseDelta != Vector2.zero;
        }
        internal override string ElementName(int elementId) { return elementId >= 0 && elementId < names.Length ? names[elementId] : "None"; }
    }

    /// A gamepad: the game's calls to it are kept, but the host has none to connect.
    public sealed class Joystick : Controller
    {
        readonly float[] motors = new float[2];
        public Guid hardwareTypeGuid { get; internal set; }
        public bool supportsVibration { get { return true; } }
        public int vibrationMotorCount { get { return motors.Length; } }
        public void SetVibration(int motorIndex, float motorLevel, float duration)
        {
            if (motorIndex >= 0 && motorIndex < motors.Length) motors[motorIndex] = Mathf.Clamp01(motorLevel);
        }
        internal override float Value(ControllerElementType elementType, int elementId, bool lastFrame) { return 0f; }
        internal override string ElementName(int elementId) { return "Button " + elementId; }
        internal override int FirstButtonDown() { return -1; }
        internal override bool Active() { return false; }
    }
}
