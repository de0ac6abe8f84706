// The stand-in's own control for audio: the host makes clips with a length (the game's art is missing).
namespace UnityEngine
{
    public static partial class EngineHost
    {
        public static AudioClip Clip(string name, float seconds, int frequency = 44100)
        {
            return new AudioClip { name = name, frequency = frequency, samples = Mathf.RoundToInt(seconds * frequency) };
        }
    }
}
