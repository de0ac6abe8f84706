// Stand-in for UnityEngine.Audio's mixer and mixer group: the mixer keeps the parameter values set on it.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public sealed class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }

    public sealed class AudioMixerGroup : Object { }
}
