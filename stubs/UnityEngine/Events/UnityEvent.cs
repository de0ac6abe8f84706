// Stand-in for UnityEngine.Events: UnityEvent with the listeners that a scene wires (kept, and copied by
// Instantiate with their targets) and the ones that code adds at run time.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// A listener as the inspector holds it: a target object and a method name (EngineHost.Wire sets it).
        internal void AddPersistent(Object target, string methodName, object argument)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        protected void InvokePersistent(object dynamicArg)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (!call.target) continue;
                var m = call.target.GetType().GetMethod(call.methodName,
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (m == null) { Debug.LogError("UnityEvent: no method " + call.methodName + " on " + call.target.name); continue; }
                object arg = call.argument ?? dynamicArg;
                // A persistent call that throws is reported and the loop moves on to the next one.
                // In Unity, the exception leaves Invoke and the listeners after it do not run.
                try { m.Invoke(call.target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
                catch (Exception e) { Engine.Report(e); }
            }
        }

        public int GetPersistentEventCount() { return persistentCalls.Count; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { (listeners ??= new List<UnityAction>()).Add(call); }
        /// <summary>
        /// Only the first matching entry is removed here, so a delegate added twice still runs
        /// once. Unity's RemoveListener drops every matching call.
        /// </summary>
        public void RemoveListener(UnityAction call) { listeners?.Remove(call); }
        public void RemoveAllListeners() { listeners?.Clear(); }
        public void Invoke()
        {
            InvokePersistent(null);
            if (listeners != null) foreach (UnityAction a in listeners.ToArray()) a();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { (listeners ??= new List<UnityAction<T0>>()).Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners?.Remove(call); }
        public void RemoveAllListeners() { listeners?.Clear(); }
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            if (listeners != null) foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0);
        }
    }
}
