// Stand-ins for the immediate-mode GUI of debug panels (it draws nothing and gives back the values it is
// shown), UnityException, and the host's maker of video clips.
using System;

namespace UnityEngine
{
    public static class GUI
    {
        public static void Label(Rect position, string text) { }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    public static partial class EngineHost
    {
        /// A video clip of the given length in seconds.
        public static MovieTexture Movie(string name, float seconds)
        {
            var m = (MovieTexture)Activator.CreateInstance(typeof(MovieTexture), true);
            m.name = name;
            m.length = seconds;
            return m;
        }
    }
}
