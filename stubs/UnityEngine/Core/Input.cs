// Stand-ins for UnityEngine.Input, Cursor and Screen: the device state that the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressedThisFrame = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> releasedThisFrame = new HashSet<KeyCode>();
        static int stateFrame = -1;
        static Vector3 pointer = new Vector3(640f, 360f, 0f);
        internal static Vector2 mouseDelta;

        internal static void Reset() { held.Clear(); pressedThisFrame.Clear(); releasedThisFrame.Clear(); mouseDelta = Vector2.zero; }

        // The host sets keys between frames; presses and releases count for the next frame.
        internal static void SetKey(KeyCode key, bool down)
        {
            Sync(true);
            if (down && held.Add(key)) pressedThisFrame.Add(key);
            if (!down && held.Remove(key)) releasedThisFrame.Add(key);
            stateFrame = Time.frameCount + 1;
        }
        internal static void MoveMouse(float dx, float dy)
        {
            Sync(true);
            mouseDelta += new Vector2(dx, dy);
            pointer = new Vector3(Mathf.Clamp(pointer.x + dx, 0f, Screen.width), Mathf.Clamp(pointer.y + dy, 0f, Screen.height), 0f);
            stateFrame = Time.frameCount + 1;
        }
        // Between frames (setting), the events of the frame just run are over too.
        static void Sync(bool setting = false)
        {
            if (Time.frameCount < stateFrame || (!setting && Time.frameCount == stateFrame)) return;
            pressedThisFrame.Clear(); releasedThisFrame.Clear(); mouseDelta = Vector2.zero;
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { Sync(); return pressedThisFrame.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { Sync(); return releasedThisFrame.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static bool anyKey { get { return held.Count > 0; } }
        public static bool anyKeyDown { get { Sync(); return pressedThisFrame.Count > 0; } }
        public static Vector3 mousePosition { get { return pointer; } internal set { pointer = value; } }
        internal static Vector2 MouseDelta { get { Sync(); return mouseDelta; } }
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static partial class Screen
    {
        static Resolution current = new Resolution { width = 1280, height = 720, refreshRate = 60 };
        public static int width { get { return current.width; } }
        public static int height { get { return current.height; } }
        public static bool fullScreen { get; set; } = true;
        public static Resolution currentResolution { get { return current; } }
        /// <summary>
        /// A fixed list of three modes, where Unity reports the modes the display supports.
        /// </summary>
        public static Resolution[] resolutions { get; } =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        /// <summary>
        /// The new size applies at once here, while Unity switches resolution only when the current
        /// frame has finished.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            current = new Resolution { width = width, height = height, refreshRate = current.refreshRate };
            fullScreen = fullscreen;
        }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Only the built-in layer names are known, so a layer that a project names itself gives -1
        /// from NameToLayer and adds nothing to GetMask, unlike in Unity.
        /// </summary>
        internal static string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        int mask;
        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int v) { return new LayerMask { mask = v }; }
        public static int NameToLayer(string name) { return System.Array.IndexOf(layerNames, name); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < layerNames.Length ? layerNames[layer] : ""; }
        public static int GetMask(params string[] names)
        {
            int m = 0;
            foreach (string n in names) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
    }
}
