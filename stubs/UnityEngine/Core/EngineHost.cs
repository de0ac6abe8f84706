// The engine stand-in's own controls, which the host and tests use and the game never calls:
// run frames, register scenes and assets, build prefabs, set the data folder and the devices.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        internal static Action<float> physicsStep;
        public static bool quitRequested { get; internal set; }
        public static string dataPath = System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-host-game");

        public static IReadOnlyList<Exception> exceptions { get { return Engine.exceptions; } }
        public static string currentScene { get { return Engine.currentScene; } }

        /// Forgets every object, scene and asset: a fresh engine for a test or a new start.
        public static void Reset()
        {
            foreach (GameObject g in Engine.objects.ToArray()) if (g.transform.parent == null) Engine.DestroyNow(g);
            Engine.objects.Clear();
            Engine.unwoken.Clear();
            Engine.sceneBuilders.Clear();
            Engine.exceptions.Clear();
            Engine.pendingScene = null;
            Engine.currentScene = "";
            Resources.assets.Clear();
            Resources.placeholders.Clear();
            PlayerPrefs.Unload();
            Input.Reset();
            Time.Reset();
            quitRequested = false;
        }

        public static void RegisterScene(string name, Action builder) { Engine.sceneBuilders[name] = builder; }
        public static void RegisterAsset(string path, Object asset) { Resources.assets[path] = asset; }

        /// Loads a scene now, as SceneManager.LoadScene does at the end of a frame.
        public static void LoadScene(string name) { Engine.pendingScene = name; Engine.LoadPendingScene(); }

        /// Builds objects whose fields are all set before any Awake runs; they wake in creation order.
        public static void Build(Action builder) { Engine.Build(builder); }

        /// Builds a prefab: an asset object that never wakes, for Instantiate and Resources.Load.
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            bool was = Engine.buildingAsset;
            Engine.buildingAsset = true;
            try
            {
                var root = new GameObject(name);
                build(root);
                return root;
            }
            finally { Engine.buildingAsset = was; }
        }

        public static void Step(float dt) { Engine.Frame(dt); }
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (float t = 0f; t < seconds - 1e-5f && !quitRequested; t += dt) Engine.Frame(dt);
        }

        public static IEnumerable<GameObject> Roots()
        {
            return Engine.objects.Where(g => g && !g.isAsset && g.transform.parent == null).ToArray();
        }

        public static void SetLayers(params string[] names) { LayerMask.layerNames = names; }

        public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
        public static void MoveMouse(float dx, float dy) { Input.MoveMouse(dx, dy); }

        /// Wires a listener as the inspector does: a target object and a method name, with an optional argument.
        public static void Wire(Events.UnityEventBase ev, Object target, string methodName, object argument = null)
        {
            ev.AddPersistent(target, methodName, argument);
        }

        /// What the plain renderer shows: the active UI (texts, panel fades, images) as an indented tree,
        /// and the main camera's pose.
        public static List<string> Describe()
        {
            var lines = new List<string>();
            foreach (GameObject root in Roots()) if (root.activeInHierarchy) DescribeUI(root.transform, 0, lines);
            Camera cam = Camera.main;
            if (cam) lines.Add("camera " + cam.transform.position + " " + cam.transform.eulerAngles + " fov " + cam.fieldOfView);
            return lines;
        }

        static void DescribeUI(Transform t, int depth, List<string> lines)
        {
            if (!t.gameObject.activeInHierarchy) return;
            if (t is RectTransform)
            {
                string line = new string(' ', depth * 2) + t.name;
                foreach (Component c in t.gameObject.components)
                {
                    if (c is Behaviour b && !b.enabled) continue;
                    if (c is CanvasGroup g) line += " [alpha " + g.alpha.ToString("0.00") + "]";
                    else if (c is UI.Text tx) line += " \"" + tx.text + "\"";
                    else if (c.GetType().GetProperty("text")?.GetValue(c) is string s1) line += " \"" + s1 + "\"";
                    else if (c.GetType().GetField("text")?.GetValue(c) is string s2) line += " \"" + s2 + "\"";
                }
                lines.Add(line);
                depth++;
            }
            foreach (Transform child in t.children.ToArray()) DescribeUI(child, depth, lines);
        }
    }
}
