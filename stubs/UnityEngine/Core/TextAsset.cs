// Stand-in for UnityEngine.TextAsset: a data file (text or raw bytes) that Resources hands out.
// A blank one (missing art) holds nothing.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this("") { }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
        public TextAsset(byte[] bytes) { data = bytes; }

        public byte[] bytes { get { return data; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
    }
}
