// Stand-ins for UnityEngine.TextAsset (a data file's text and bytes), the immediate-mode GUI of debug
// panels (it draws nothing and gives back the values it is shown), and UnityException.
using System;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] data = new byte[0];

        TextAsset() { }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }

        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return (byte[])data.Clone(); } }
        public override string ToString() { return text; }
    }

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
        /// A data file as the art holds it (a .bytes or .txt asset).
        public static TextAsset TextAsset(string name, byte[] bytes) { return new TextAsset(bytes) { name = name }; }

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
