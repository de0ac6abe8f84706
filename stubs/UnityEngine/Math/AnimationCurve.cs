// Stand-in for Unity's AnimationCurve.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Keys sorted by time; between two keys the value follows a cubic Hermite spline built from
    // their values and tangents. Before the first key and after the last the end values hold.
    [Serializable] // never null on a component, as the engine serializes it
    public class AnimationCurve
    {
        private List<Keyframe> m_Keys = new List<Keyframe>(); // not readonly, so Instantiate copies the keys

        public AnimationCurve(params Keyframe[] keys)
        {
            if (keys != null)
                this.keys = keys;
        }

        public AnimationCurve() { }

        public Keyframe[] keys
        {
            get => m_Keys.ToArray();
            set
            {
                // Kept in time order; keys sharing a time stay in the given order.
                m_Keys.Clear();
                if (value == null)
                    return;
                foreach (Keyframe key in value)
                {
                    int index = m_Keys.Count;
                    while (index > 0 && m_Keys[index - 1].time > key.time)
                        index--;
                    m_Keys.Insert(index, key);
                }
            }
        }

        public int length => m_Keys.Count;

        public Keyframe this[int index] => m_Keys[index];

        // Returns the new key's index, or -1 when a key already sits at that time.
        public int AddKey(Keyframe key) => Insert(key);

        // Adds a key whose tangents are set from its neighbours (the other keys keep theirs).
        public int AddKey(float time, float value)
        {
            int index = Insert(new Keyframe(time, value));
            if (index >= 0)
                SmoothTangents(index);
            return index;
        }

        public float Evaluate(float time)
        {
            int count = m_Keys.Count;
            if (count == 0)
                return 0f;
            Keyframe first = m_Keys[0], last = m_Keys[count - 1];
            if (count == 1 || time <= first.time)
                return first.value;
            if (time >= last.time)
                return last.value;

            int i = 1;
            while (m_Keys[i].time < time)
                i++;
            Keyframe a = m_Keys[i - 1], b = m_Keys[i];

            // An infinite tangent makes a step: the left key's value holds up to the right key.
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
                return a.value;

            float dt = b.time - a.time;
            if (dt <= 0f)
                return b.value;
            float t = (time - a.time) / dt;
            float t2 = t * t, t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }

        private int Insert(Keyframe key)
        {
            int index = 0;
            while (index < m_Keys.Count && m_Keys[index].time < key.time)
                index++;
            if (index < m_Keys.Count && m_Keys[index].time == key.time)
                return -1;
            m_Keys.Insert(index, key);
            return index;
        }

        // The end keys take the slope to their one neighbour, an inner key the mean of the slopes
        // to its two neighbours.
        private void SmoothTangents(int index)
        {
            int count = m_Keys.Count;
            if (count < 2)
                return;
            Keyframe key = m_Keys[index];
            float slope;
            if (index == 0)
                slope = Slope(key, m_Keys[1]);
            else if (index == count - 1)
                slope = Slope(m_Keys[index - 1], key);
            else
                slope = 0.5f * (Slope(m_Keys[index - 1], key) + Slope(key, m_Keys[index + 1]));
            key.inTangent = slope;
            key.outTangent = slope;
            m_Keys[index] = key;
        }

        private static float Slope(Keyframe a, Keyframe b)
        {
            float dt = b.time - a.time;
            return dt != 0f ? (b.value - a.value) / dt : 0f;
        }
    }
}
