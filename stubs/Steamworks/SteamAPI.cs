// Stands in for Steamworks.NET's SteamAPI and Callback<T>: a local session with no network. Init always
// succeeds; results the calls produce are queued and handed to the registered callbacks when
// RunCallbacks runs (SteamManager calls it every frame, as its Steamworks.NET original does).
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        static readonly List<Action> pending = new List<Action>();
        internal static readonly List<WeakReference<object>> callbacks = new List<WeakReference<object>>();

        public static bool Init() { return true; }

        /// Ends the session: queued results, registered callbacks, stats and achievements are dropped.
        public static void Shutdown()
        {
            pending.Clear();
            callbacks.Clear();
            SteamUserStats.Clear();
        }

        public static void RunCallbacks()
        {
            Action[] now = pending.ToArray();
            pending.Clear();
            foreach (Action a in now) a();
        }

        /// Queues a result; `arrived` first applies what the result brings, then the callbacks get it.
        internal static void Post<T>(T result, Action arrived = null)
        {
            pending.Add(() => { arrived?.Invoke(); Callback<T>.Dispatch(result); });
        }
    }

    /// A registration that lives while the game holds it (Steamworks.NET unregisters it when collected).
    public sealed class Callback<T> : IDisposable
    {
        public delegate void DispatchDelegate(T param);
        readonly DispatchDelegate func;
        readonly WeakReference<object> entry;

        Callback(DispatchDelegate func)
        {
            this.func = func;
            entry = new WeakReference<object>(this);
            SteamAPI.callbacks.Add(entry);
        }

        public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(func); }

        public void Dispose() { SteamAPI.callbacks.Remove(entry); }

        internal static void Dispatch(T result)
        {
            SteamAPI.callbacks.RemoveAll(w => !w.TryGetTarget(out _));
            foreach (WeakReference<object> w in SteamAPI.callbacks.ToArray())
                if (w.TryGetTarget(out object o) && o is Callback<T> c) c.func(result);
        }
    }
}
