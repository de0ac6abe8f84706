// Stand-in for UnityEngine.Animator: it keeps its parameters and plays no motion. The animation events
// of the art (a method that a clip calls at a time) are registered by the prefab through
// EngineHost.AddAnimationEvent; the Animator sends them as messages to its object when their state runs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        internal struct AnimationEvent { public string state; public float time; public string method; public object argument; public float repeat; }

        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        List<string> triggers = new List<string>();
        internal List<AnimationEvent> events = new List<AnimationEvent>();
        // How often each bool state has been entered: an event from an earlier stay is dropped.
        [NonSerialized] Dictionary<string, int> entries = new Dictionary<string, int>();

        public bool isInitialized { get { return awoken && gameObject.activeInHierarchy; } }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            bools[name] = value;
            if (value && !was) Enter(name, true);
        }
        public void SetTrigger(string name)
        {
            // A trigger with events starts their state at once and is used up; any other stays set.
            if (events.Exists(e => e.state == name)) { triggers.Remove(name); Enter(name, false); }
            else if (!triggers.Contains(name)) triggers.Add(name);
        }
        public void ResetTrigger(string name) { triggers.Remove(name); }

        void Enter(string state, bool held)
        {
            if (!isActiveAndEnabled) return;
            if (entries == null) entries = new Dictionary<string, int>();
            entries.TryGetValue(state, out int entry);
            entries[state] = ++entry;
            foreach (AnimationEvent e in events)
                if (e.state == state) Schedule(e, Time.time + e.time, held ? entry : -1);
        }

        void Schedule(AnimationEvent e, float due, int entry)
        {
            EventClock.Add(due, () =>
            {
                if (!this || !isActiveAndEnabled) return;
                if (entry >= 0 && (!GetBool(e.state) || entries[e.state] != entry)) return;
                gameObject.SendMessage(e.method, e.argument, SendMessageOptions.RequireReceiver);
                if (entry >= 0 && e.repeat > 0f) Schedule(e, due + e.repeat, entry);
            });
        }

        /// Runs due animation events each frame; it lives on a hidden object that outlasts scene loads.
        sealed class EventClock : MonoBehaviour
        {
            static EventClock clock;
            static readonly List<KeyValuePair<float, Action>> pending = new List<KeyValuePair<float, Action>>();

            internal static void Add(float due, Action fire)
            {
                if (!clock)
                {
                    bool wasAsset = Engine.buildingAsset;
                    Engine.buildingAsset = false;
                    try
                    {
                        pending.Clear();
                        var g = new GameObject("") { hideFlags = HideFlags.HideAndDontSave };
                        DontDestroyOnLoad(g);
                        clock = g.AddComponent<EventClock>();
                    }
                    finally { Engine.buildingAsset = wasAsset; }
                }
                pending.Add(new KeyValuePair<float, Action>(due, fire));
            }

            void Update()
            {
                foreach (var p in pending.ToArray())
                    if (p.Key <= Time.time) { pending.Remove(p); p.Value(); }
            }
        }
    }

    public static partial class EngineHost
    {
        /// An animation event of the art: when the animator enters `state` (a trigger of that name is set,
        /// or a bool of that name turns true), `method` is sent to its object `time` seconds later, if the
        /// animator still runs (and, for a bool, it is still true). A looping bool state repeats the event
        /// every `repeat` seconds (the clip's length).
        public static void AddAnimationEvent(Animator animator, string state, float time, string method, float repeat = 0f, object argument = null)
        {
            animator.events.Add(new Animator.AnimationEvent { state = state, time = time, method = method, repeat = repeat, argument = argument });
        }
    }
}
