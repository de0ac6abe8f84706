// Stand-in for UnityEngine.Resources: what the host registered for a path, else a blank placeholder
// of the asked type named after the path (missing art), never null.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static readonly Dictionary<(string, Type), Object> placeholders = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            if (assets.TryGetValue(path, out Object found) && type.IsInstanceOfType(found)) return found;
            if (placeholders.TryGetValue((path, type), out Object blank)) return blank;
            // Unity returns null for a path with no asset, but here a blank object is made, cached
            // per path and type, and returned.
            if (type == typeof(GameObject) || type == typeof(Object)) blank = EngineHost.Prefab(path, g => { });
            else blank = (Object)Activator.CreateInstance(type, true);
            blank.name = path;
            return placeholders[(path, type)] = blank;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string prefix = path.TrimEnd('/') + "/";
            return assets.Where(p => (p.Key.StartsWith(prefix) || p.Key == path) && p.Value is T)
                .OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => (T)p.Value).ToArray();
        }
    }
}
