// Stand-ins for UnityEngine.Texture, Texture2D (it keeps its pixels), MovieTexture (it plays for its length
// in game time and shows nothing) and Sprite's texture members.
using System;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
    }

    public sealed class Texture2D : Texture
    {
        public readonly TextureFormat format;
        // Alpha8 keeps one byte a pixel (a chunk's light map is 512 x 512); the others keep Color32.
        Color32[] pixels;
        byte[] alpha;

        Texture2D() : this(0, 0) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// mipChain is ignored here, and only one level is kept; Unity builds a mip chain when it
        /// is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            base.width = width;
            base.height = height;
            this.format = format;
            if (format == TextureFormat.Alpha8) alpha = new byte[width * height];
            else pixels = new Color32[width * height];
        }

        int Count { get { return width * height; } }
        Color Get(int i) { return alpha != null ? new Color(0f, 0f, 0f, alpha[i] / 255f) : (Color)pixels[i]; }
        void Set(int i, Color32 c) { if (alpha != null) alpha[i] = c.a; else pixels[i] = c; }

        public Color[] GetPixels()
        {
            var result = new Color[Count];
            for (int i = 0; i < result.Length; i++) result[i] = Get(i);
            return result;
        }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height || colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Texture2D.SetPixels: the block does not fit the texture or the array is too small");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) Set((y + j) * width + x + i, colors[j * blockWidth + i]);
        }
        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length < Count) throw new ArgumentException("Texture2D.SetPixels32: the array is too small");
            for (int i = 0; i < Count; i++) Set(i, colors[i]);
        }
        /// Raw bytes in the texture's format: one alpha byte a pixel for Alpha8, four bytes (RGBA) otherwise.
        public void LoadRawTextureData(byte[] data)
        {
            int size = format == TextureFormat.Alpha8 ? 1 : format == TextureFormat.RGB24 ? 3 : 4;
            if (data.Length < Count * size) throw new UnityException("LoadRawTextureData: not enough data provided (will result in overread).");
            if (alpha != null) { Array.Copy(data, alpha, Count); return; }
            for (int i = 0; i < Count; i++)
            {
                int o = i * size;
                pixels[i] = size == 3 ? new Color32(data[o], data[o + 1], data[o + 2], 255)
                    : format == TextureFormat.ARGB32 ? new Color32(data[o + 1], data[o + 2], data[o + 3], data[o])
                    : new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]);
            }
        }
        /// Uploads the pixels to the graphics card: there is none.
        public void Apply() { }
    }

    /// A video clip: the stand-in shows no frames; it plays for its length in game time.
    public sealed partial class MovieTexture : Texture
    {
        internal float length;
        bool playing;
        MovieTexture() { }
        float playedBefore, startedAt;

        float played { get { return playedBefore + (playing ? Time.time - startedAt : 0f); } }
        public float duration { get { return length; } }
        public bool isPlaying { get { if (playing && played >= length) { playing = false; playedBefore = 0f; } return playing; } }
        public void Play() { if (isPlaying) return; playing = true; startedAt = Time.time; }
        public void Pause() { if (!isPlaying) return; playedBefore = played; playing = false; }
        public void Stop() { playing = false; playedBefore = 0f; }
    }

    public partial class Sprite
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// pivot and pixelsPerUnit are ignored here; Unity's sprite keeps both and sizes itself by
        /// them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }
}

namespace UnityEngine
{
    public sealed partial class MovieTexture { public AudioClip audioClip; }

    public static class QualitySettings
    {
        /// <summary>
        /// Fixed at 1 here; in Unity the starting value comes from the active quality level.
        /// </summary>
        public static int vSyncCount { get; set; } = 1;
    }
}
