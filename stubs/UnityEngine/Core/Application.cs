// Stand-ins for UnityEngine.Application, Debug and SceneManager: the shipped (non-editor) behaviour,
// the data folder that EngineHost sets, and scene loads through the host's scene builders.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Application
    {
        /// <summary>
        /// Always false in this stub, while Unity gives true when the game runs inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string persistentDataPath
        {
            get { System.IO.Directory.CreateDirectory(EngineHost.dataPath); return EngineHost.dataPath; }
        }
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() { EngineHost.quitRequested = true; }
        public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
        public static string loadedLevelName { get { return Engine.currentScene; } }
    }

    public static partial class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Warnings and errors write only the message to standard output, so they look like plain
        /// logs, unlike Unity, which keeps each entry's log type.
        /// </summary>
        public static void LogWarning(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine(message); }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
        public static Scene GetActiveScene() { return new Scene { name = Engine.currentScene }; }
    }
}
