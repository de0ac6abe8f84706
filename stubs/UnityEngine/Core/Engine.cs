// The engine stand-in's inner workings: the object list, the lifecycle, messages, coroutines,
// Instantiate's copy, Destroy, and scene loading. EngineHost is its face to the host and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static partial class Engine
    {
        internal class PendingInvoke { public string method; public float due; public float repeat; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool buildingAsset;
        internal static int building;
        internal static readonly List<Component> unwoken = new List<Component>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        internal static string pendingScene;
        internal static string currentScene = "";
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static readonly List<Exception> exceptions = new List<Exception>();

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            exceptions.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // ---- methods by name ----
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(All | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
            return methodCache[(type, name)] = list.ToArray();
        }

        internal static bool Has(Component c, string name) { return Methods(c.GetType(), name).Length > 0; }

        // Calls the method by name with the value when it takes one; a coroutine method is started.
        internal static object Invoke(Component c, string name, object value, bool returnEnumerator = false)
        {
            MethodInfo[] ms = Methods(c.GetType(), name);
            if (ms.Length == 0) return null;
            MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == (value == null ? 0 : 1)) ?? ms[0];
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            object result;
            try { result = m.Invoke(c, args); }
            catch (Exception e) { Report(e); return null; }
            if (!returnEnumerator && result is IEnumerator e2 && c is MonoBehaviour mb) StartCoroutine(mb, e2, name);
            return result;
        }

        internal static void Call(Component c, string name) { if (Has(c, name)) Invoke(c, name, null); }

        internal static void Message(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject g in targets.ToArray())
            {
                if (!g || !g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (!c || !(c is MonoBehaviour) || !Has(c, name)) continue;
                    received = true;
                    Invoke(c, name, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // ---- lifecycle ----
        internal static void ComponentAdded(Component c)
        {
            if (c.go.isAsset) return;
            if (building > 0) { unwoken.Add(c); return; }
            if (c.go.activeInHierarchy) Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (c.destroyed || c.go == null || !c.go.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
                if (c.destroyed || !c.go.activeInHierarchy) return;
            }
            if (!(c is Behaviour b) || b.enabled) Call(c, "OnEnable");
        }

        internal static void WakeAll(IEnumerable<Component> list)
        {
            foreach (Component c in list.ToArray()) Wake(c);
        }

        static IEnumerable<GameObject> Subtree(GameObject g)
        {
            yield return g;
            foreach (Transform child in g.transform.children.ToArray())
                foreach (GameObject s in Subtree(child.gameObject)) yield return s;
        }

        internal static void ActivityChanged(GameObject root, bool nowActive)
        {
            if (root.isAsset) return;
            foreach (GameObject g in Subtree(root).ToList())
            {
                if (g.activeInHierarchy != nowActive) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (building > 0 && unwoken.Contains(c)) continue;
                    if (nowActive) Wake(c);
                    else
                    {
                        if (c.awoken && (!(c is Behaviour b) || b.enabled)) Call(c, "OnDisable");
                        if (c is MonoBehaviour mb) foreach (Coroutine co in mb.coroutines.ToArray()) co.Stop();
                    }
                }
            }
        }

        internal static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (!g || !g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken) yield return mb;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine(owner, routine, name);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            owner.coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void RunCoroutines(Coroutine.Phase phase)
        {
            foreach (MonoBehaviour mb in LiveBehaviours().ToList())
                foreach (Coroutine co in mb.coroutines.ToArray())
                    if (co.Ready(phase) && mb && mb.gameObject.activeInHierarchy) co.Step();
        }

        internal static void RunInvokes()
        {
            foreach (MonoBehaviour mb in LiveBehaviours().ToList())
                foreach (PendingInvoke inv in mb.invokes.ToArray())
                {
                    if (Time.time < inv.due || !mb.invokes.Contains(inv)) continue;
                    if (inv.repeat > 0f) inv.due += inv.repeat; else mb.invokes.Remove(inv);
                    if (mb) Invoke(mb, inv.method, null);
                }
        }

        // ---- destroy ----
        internal static void Destroy(Object obj, float delay)
        {
            if (!obj) return;
            toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void FlushDestroyed()
        {
            foreach (var pair in toDestroy.ToArray())
            {
                if (pair.Value > Time.time) continue;
                toDestroy.Remove(pair);
                DestroyNow(pair.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                bool active = g.activeInHierarchy;
                foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in g.components.ToArray()) Remove(c, active);
                if (g.transform.parentTransform != null) g.transform.parentTransform.children.Remove(g.transform);
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (obj is Component c && !(obj is Transform)) { Remove(c, c.go.activeInHierarchy); c.go.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void Remove(Component c, bool active)
        {
            if (c.destroyed) return;
            if (active && c.awoken && (!(c is Behaviour b) || b.enabled)) Call(c, "OnDisable");
            if (c.awoken) Call(c, "OnDestroy");
            if (c is MonoBehaviour mb) { foreach (Coroutine co in mb.coroutines.ToArray()) co.Stop(); mb.invokes.Clear(); }
            c.destroyed = true;
            unwoken.Remove(c);
        }

        // ---- scenes ----
        internal static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            if (!sceneBuilders.TryGetValue(name, out Action builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject g in objects.ToArray())
                if (g && !g.isAsset && g.transform.parent == null && !g.keepOnLoad) DestroyNow(g);
            foreach (var pair in toDestroy.ToArray()) if (!pair.Key) toDestroy.Remove(pair);
            currentScene = name;
            Time.levelLoadTime = Time.time;
            Build(builder);
        }

        internal static void Build(Action builder)
        {
            building++;
            try { builder(); }
            finally { building--; }
            if (building == 0)
            {
                var list = unwoken.ToList();
                unwoken.Clear();
                WakeAll(list);
            }
        }

        // ---- serialization ----
        static bool IsSerialized(FieldInfo f, bool stubType)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            return stubType || f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
                    if (!f.Name.Contains("k__BackingField") || f.DeclaringType.Assembly == typeof(Engine).Assembly)
                        yield return f;
        }

        static bool IsStub(Type t) { return t.Assembly == typeof(Engine).Assembly; }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(All, null, Type.EmptyTypes, null) != null;
        }

        // Serialized fields of these types are never null on a component, as in the engine.
        internal static void ApplySerializationDefaults(object target, int depth = 0)
        {
            if (depth > 7) return;
            bool stub = IsStub(target.GetType());
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (!IsSerialized(f, stub) || f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray && t.GetArrayRank() == 1) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                else if (IsSerializableClass(t))
                {
                    value = Activator.CreateInstance(t, true);
                    ApplySerializationDefaults(value, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldStays)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var created = new List<Component>();
            bool wasAsset = buildingAsset;
            buildingAsset = false;
            GameObject copy;
            building++;
            try
            {
                copy = CopyHierarchy(source, map, created);
                foreach (var pair in map.ToList()) if (pair.Value is Component c) CopyFields(pair.Key, c, map);
                if (parent != null) copy.transform.SetParent(parent, worldStays || position.HasValue);
                if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
                else if (parent == null) { copy.transform.localPosition = source.transform.position; copy.transform.localRotation = source.transform.rotation; }
                copy.name = source.name + "(Clone)";
            }
            finally { building--; buildingAsset = wasAsset; }
            foreach (Component c in created) unwoken.Remove(c);
            if (building == 0 && !copy.isAsset) WakeAll(created);
            else if (building > 0) unwoken.AddRange(created);
            return (Object)map[original];
        }

        static GameObject CopyHierarchy(GameObject src, Dictionary<object, object> map, List<Component> created)
        {
            var g = new GameObject(src.name);
            g.activeSelfFlag = src.activeSelfFlag;
            g.layer = src.layer; g.tag = src.tag; g.isStatic = src.isStatic;
            map[src] = g;
            if (src.transform is RectTransform) g.AddComponent(typeof(RectTransform));
            map[src.transform] = g.transform;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            g.transform.localScale = src.transform.localScale;
            created.Add(g.transform);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.components.Add(n);
                map[c] = n;
                created.Add(n);
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cg = CopyHierarchy(child.gameObject, map, created);
                cg.transform.parentTransform = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            bool stub = IsStub(from.GetType());
            foreach (FieldInfo f in Fields(from.GetType()))
                if (IsSerialized(f, stub)) f.SetValue(to, CopyValue(f.GetValue(from), map));
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            // Delegates are handed over as the same instance, while Unity does not serialize
            // delegate fields, so its clone keeps whatever the new component's field initializer
            // gives.
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList list && t.IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (object item in list) n.Add(CopyValue(item, map));
                return n;
            }
            // Dictionary entries are copied here, while Unity does not serialize dictionaries, so
            // its clone keeps the field initializer's value.
            if (v is IDictionary dict && t.IsGenericType)
            {
                var n = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) n[e.Key] = CopyValue(e.Value, map);
                return n;
            }
            // engine structs are copied whole; game types only when [Serializable], as the engine serializes them
            if (IsStub(t) ? t.IsValueType : !t.IsDefined(typeof(SerializableAttribute), false)) return v;
            if (map.TryGetValue(v, out object done)) return done;
            object copy = t.IsValueType ? v : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            if (!t.IsValueType) map[v] = copy;
            CopyFields(v, copy, map);
            return copy;
        }

        // ---- the frame ----
        internal static void Frame(float dt)
        {
            Time.BeginFrame(dt);
            while (Time.fixedAccumulator >= Time.fixedDeltaTime)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                // Behaviours are started only after this loop, so a new behaviour gets no
                // FixedUpdate in its first frame, while Unity calls Start ahead of the first
                // FixedUpdate.
                foreach (MonoBehaviour mb in LiveBehaviours().ToList()) if (mb && mb.isActiveAndEnabled && mb.started) Call(mb, "FixedUpdate");
                EngineHost.physicsStep?.Invoke(Time.fixedDeltaTime);
                RunCoroutines(Coroutine.Phase.Fixed);
                Time.inFixedStep = false;
            }
            foreach (MonoBehaviour mb in LiveBehaviours().ToList())
            {
                if (!mb || !mb.isActiveAndEnabled || mb.started) continue;
                mb.started = true;
                Call(mb, "Start");
            }
            foreach (MonoBehaviour mb in LiveBehaviours().ToList()) if (mb && mb.isActiveAndEnabled && mb.started) Call(mb, "Update");
            RunInvokes();
            RunCoroutines(Coroutine.Phase.Update);
            foreach (MonoBehaviour mb in LiveBehaviours().ToList()) if (mb && mb.isActiveAndEnabled && mb.started) Call(mb, "LateUpdate");
            // These run right after LateUpdate with no rendering step, while Unity resumes
            // WaitForEndOfFrame after the frame has been rendered.
            RunCoroutines(Coroutine.Phase.EndOfFrame);
            FlushDestroyed();
            if (pendingScene != null) LoadPendingScene();
        }
    }
}
