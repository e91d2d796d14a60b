// Engine stand-in: plain replacement for the Unity engine's player loop (frame step, lifecycle, Invoke, coroutines, SendMessage, Instantiate, Destroy) so the client's scripts run without the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }

        public static int frameCount { get; internal set; }
    }

    // What the host calls: one frame step, and a reset between tests.
    public static class Host
    {
        // Start (once), Update, due Invokes, one coroutine step, OnDrawGizmos, then pending Destroys.
        public static void Frame(float deltaTime) { Engine.Frame(deltaTime); }

        // Destroys every live object at once and resets the clock (the Resources table is kept).
        public static void Clear() { Engine.Clear(); }
    }

    // The stand-in's runtime state: live objects, pending destroys, invokes and coroutines.
    internal static class Engine
    {
        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Repeat;
        }

        private sealed class CoroutineState
        {
            public MonoBehaviour Owner;
            public readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public Coroutine Handle;
            public Coroutine WaitingFor;
            public int StartFrame;
        }

        internal static readonly List<GameObject> Live = new List<GameObject>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<CoroutineState> coroutines = new List<CoroutineState>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        private static readonly Assembly stubAssembly = typeof(Object).Assembly;

        internal static void Register(GameObject go) { Live.Add(go); }

        // ---- frame ----

        internal static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;

            foreach (var mb in Behaviours())
            {
                if (mb.started || !mb.awoken || !mb.enabled || !IsRunnable(mb)) continue;
                mb.started = true;
                var result = Call(mb, "Start");
                if (result is IEnumerator routine && IsRunnable(mb)) StartCoroutine(mb, routine);
            }

            // Unity's loop also calls FixedUpdate, LateUpdate and OnGUI each frame; this frame
            // step calls none of them.
            foreach (var mb in Behaviours())
                if (mb.started && mb.enabled && IsRunnable(mb)) Call(mb, "Update");

            RunInvokes();
            StepCoroutines();

            // OnDrawGizmos runs here on every frame for enabled behaviours; Unity calls it only in
            // the editor when it draws gizmos.
            foreach (var mb in Behaviours())
                if (mb.enabled && IsRunnable(mb)) Call(mb, "OnDrawGizmos");

            FlushDestroys();
        }

        internal static void Clear()
        {
            pendingDestroy.Clear();
            foreach (var go in Live.ToArray()) DestroyNow(go);
            FlushDestroys();
            Live.Clear();
            invokes.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.frameCount = 0;
        }

        // Behaviours of live objects, in registry and component order (a snapshot).
        private static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in Live.ToArray())
                foreach (var c in go.components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        private static bool IsRunnable(MonoBehaviour mb)
        {
            return Object.IsAlive(mb) && Object.IsAlive(mb.gameObject) && !mb.gameObject.isAsset && mb.gameObject.activeInHierarchy;
        }

        // ---- calls by name ----

        // Instance methods of that name, most-derived declaration first (script types only).
        private static MethodInfo[] FindMethods(Type type, string name)
        {
            lock (methodCache)
            {
                if (methodCache.TryGetValue((type, name), out var found)) return found;
                var list = new List<MethodInfo>();
                for (var t = type; t != null && t.Assembly != stubAssembly; t = t.BaseType)
                {
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
                }
                found = list.ToArray();
                methodCache[(type, name)] = found;
                return found;
            }
        }

        private static MethodInfo FindParameterless(Type type, string name)
        {
            foreach (var m in FindMethods(type, name))
                if (m.GetParameters().Length == 0) return m;
            return null;
        }

        // Calls a parameterless method by name if present; exceptions are logged, as the engine does.
        internal static object Call(MonoBehaviour mb, string name)
        {
            var m = FindParameterless(mb.GetType(), name);
            return m == null ? null : Invoke(m, mb, null);
        }

        private static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void SendMessage(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in go.components.ToArray())
            {
                // Components of an inactive GameObject still get the message here, as only
                // liveness is checked; Unity sends no messages to inactive objects.
                if (!(c is MonoBehaviour mb) || !Object.IsAlive(mb)) continue;
                var methods = FindMethods(mb.GetType(), methodName);
                if (methods.Length == 0) continue;
                received = true;
                MethodInfo pick = null;
                object[] args = null;
                foreach (var m in methods)
                {
                    var ps = m.GetParameters();
                    if (ps.Length == 1 && hasValue && Accepts(ps[0].ParameterType, value)) { pick = m; args = new[] { value }; break; }
                    if (ps.Length == 0 && !hasValue) { pick = m; break; }
                }
                if (pick == null)
                {
                    foreach (var m in methods)
                    {
                        var ps = m.GetParameters();
                        if (ps.Length == 0) { pick = m; args = null; break; }
                        if (!hasValue) { pick = m; args = new[] { DefaultOf(ps[0].ParameterType) }; break; }
                    }
                }
                if (pick == null)
                {
                    Debug.LogError("Failed to call function " + methodName + " of class " + mb.GetType().Name + ": the argument does not fit.");
                    continue;
                }
                Invoke(pick, mb, args);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        private static bool Accepts(Type parameterType, object value)
        {
            if (value is null) return !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null;
            return parameterType.IsInstanceOfType(value);
        }

        private static object DefaultOf(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }

        // ---- components and activation ----

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent needs a concrete Component type, got " + type);
            if (type == typeof(Transform)) return go.transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb && !go.isAsset && go.activeInHierarchy) Activate(mb);
            return c;
        }

        // Awake once, then OnEnable if enabled on an active object.
        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (Object.IsAlive(mb) && mb.enabled && !mb.onEnableCalled && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void Deactivate(MonoBehaviour mb, bool stopCoroutines)
        {
            if (stopCoroutines) coroutines.RemoveAll(s => ReferenceEquals(s.Owner, mb));
            if (!mb.onEnableCalled) return;
            mb.onEnableCalled = false;
            Call(mb, "OnDisable");
        }

        // Runs a change that may alter activeInHierarchy below root, then calls the enable/disable callbacks.
        internal static void ChangeActive(GameObject root, Action change)
        {
            var before = new List<(GameObject, bool)>();
            foreach (var t in root.GetComponentsInChildren<Transform>(true)) before.Add((t.gameObject, t.gameObject.activeInHierarchy));
            change();
            foreach (var (go, was) in before)
            {
                bool now = go.activeInHierarchy;
                if (now == was || go.isAsset || !Object.IsAlive(go)) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || !Object.IsAlive(mb)) continue;
                    if (now) Activate(mb);
                    else Deactivate(mb, true);
                }
            }
        }

        internal static void MakeAsset(GameObject root)
        {
            foreach (var t in root.GetComponentsInChildren<Transform>(true))
            {
                var go = t.gameObject;
                go.isAsset = true;
                Live.Remove(go);
                invokes.RemoveAll(e => ReferenceEquals(e.Owner.gameObject, go));
                coroutines.RemoveAll(s => ReferenceEquals(s.Owner.gameObject, go));
            }
        }

        // ---- invoke and coroutines ----

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { Owner = mb, Method = method, Time = Time.time + delay, Repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour mb) { invokes.RemoveAll(e => ReferenceEquals(e.Owner, mb)); }

        private static void RunInvokes()
        {
            var due = invokes.Where(e => e.Time <= Time.time).OrderBy(e => e.Time).ToList();
            foreach (var e in due)
            {
                if (!invokes.Contains(e)) continue;
                if (!Object.IsAlive(e.Owner)) { invokes.Remove(e); continue; }
                if (e.Repeat > 0f) e.Time += e.Repeat;
                else invokes.Remove(e);
                var m = FindParameterless(e.Owner.GetType(), e.Method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                else Invoke(m, e.Owner, null);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var state = new CoroutineState { Owner = mb, Handle = new Coroutine(), StartFrame = Time.frameCount };
            state.Stack.Push(routine);
            Step(state);
            if (!state.Handle.done) coroutines.Add(state);
            return state.Handle;
        }

        private static void StepCoroutines()
        {
            foreach (var s in coroutines.ToArray())
            {
                if (!coroutines.Contains(s) || s.StartFrame == Time.frameCount) continue;
                if (!Object.IsAlive(s.Owner)) { coroutines.Remove(s); continue; }
                Step(s);
                if (s.Handle.done) coroutines.Remove(s);
            }
        }

        // Runs up to the next yield; a yielded IEnumerator runs to its end first, a yielded Coroutine is waited for.
        private static void Step(CoroutineState s)
        {
            while (true)
            {
                if (s.WaitingFor != null)
                {
                    if (!s.WaitingFor.done) return;
                    s.WaitingFor = null;
                }
                if (s.Stack.Count == 0) { s.Handle.done = true; return; }
                var top = s.Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    s.Stack.Clear();
                    s.Handle.done = true;
                    return;
                }
                if (!more) { s.Stack.Pop(); continue; }
                var current = top.Current;
                if (current is IEnumerator nested) { s.Stack.Push(nested); continue; }
                if (current is Coroutine other) { s.WaitingFor = other; continue; }
                // Any other yielded value only waits until the next frame's coroutine step, so a
                // yield object that is not an IEnumerator gets no timed wait here, unlike Unity's
                // WaitForSeconds, which waits its given time.
                return;
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj)
        {
            if (Object.IsAlive(obj)) pendingDestroy.Add(obj);
        }

        private static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        private static void DestroyNow(Object o)
        {
            if (!Object.IsAlive(o)) return;
            switch (o)
            {
                case GameObject go:
                    var parent = go.transform.parentField;
                    DestroyTree(go);
                    parent?.children.Remove(go.transform);
                    go.transform.parentField = null;
                    break;
                case Transform _:
                    Debug.LogError("Can't destroy Transform component of '" + o.name + "'. Destroy the GameObject instead.");
                    break;
                case Component c:
                    DestroyCallbacks(c);
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var c in go.components.ToArray()) DestroyCallbacks(c);
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
            Live.Remove(go);
        }

        private static void DestroyCallbacks(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            invokes.RemoveAll(e => ReferenceEquals(e.Owner, mb));
            Deactivate(mb, true);
            if (mb.awoken) Call(mb, "OnDestroy");
            invokes.RemoveAll(e => ReferenceEquals(e.Owner, mb));
            coroutines.RemoveAll(s => ReferenceEquals(s.Owner, mb));
        }

        // ---- instantiate ----

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot is null)
            {
                var asset = original.CopyAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copies = new List<GameObject>();
            var root = CopyTree(sourceRoot, null, map, copies);
            root.name = sourceRoot.name + "(Clone)";
            if (position.HasValue) root.transform.localPosition = position.Value;
            if (rotation.HasValue) root.transform.localRotation = rotation.Value;

            foreach (var go in copies)
                foreach (var c in go.components)
                    RemapFields(c, c.GetType(), map, 0);

            foreach (var go in copies) Live.Add(go);
            foreach (var go in copies)
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && Object.IsAlive(mb)) Activate(mb);
            }
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> copies)
        {
            var go = new GameObject(source.name, false) { tag = source.tag };
            go.activeSelfField = source.activeSelfField;
            map[source] = go;
            map[source.transform] = go.transform;
            var t = go.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            if (parent != null)
            {
                t.parentField = parent;
                parent.children.Add(t);
            }
            copies.Add(go);
            foreach (var c in source.components)
            {
                if (c is Transform || !Object.IsAlive(c)) continue;
                var copy = (Component)c.ShallowCopy();
                copy.destroyed = false;
                copy.go = go;
                copy.AfterCopy();
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children) CopyTree(child.gameObject, t, map, copies);
            return go;
        }

        // Fields declared by script types: references into the copied tree point at their copies.
        private static void RemapFields(object target, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (var t = type; t != null && t.Assembly != stubAssembly; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = f.GetValue(target);
                    var mapped = Remap(value, map, depth);
                    if (!ReferenceEquals(value, mapped)) f.SetValue(target, mapped);
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value is null) return null;
            if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            if (depth > 8) return value;
            var type = value.GetType();
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                var elementType = type.GetElementType();
                // An array whose element type needs no remapping is kept as the same instance, so
                // original and clone share it; in Unity the clone gets its own copy of a
                // serialized array field.
                if (!NeedsRemap(elementType)) return value;
                var source = (Array)value;
                var result = Array.CreateInstance(elementType, source.Length);
                for (int i = 0; i < source.Length; i++) result.SetValue(Remap(source.GetValue(i), map, depth + 1), i);
                return result;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                // Likewise a list whose element type needs no remapping is shared by original and
                // clone here, whereas Unity gives the clone its own copy of a serialized list.
                if (!NeedsRemap(type.GetGenericArguments()[0])) return value;
                var result = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) result.Add(Remap(item, map, depth + 1));
                return result;
            }
            if (IsSerializableClass(type))
            {
                var clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
                RemapFields(clone, type, map, depth + 1);
                return clone;
            }
            return value;
        }

        private static bool NeedsRemap(Type t) { return typeof(Object).IsAssignableFrom(t) || IsSerializableClass(t); }

        // A [Serializable] class of the scripts (the engine copies those by value, e.g. RendererArray).
#pragma warning disable SYSLIB0050 // the engine's own rule is the [Serializable] flag
        private static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsArray && t != typeof(string) && !typeof(Delegate).IsAssignableFrom(t)
                && !typeof(Object).IsAssignableFrom(t) && (t.Attributes & TypeAttributes.Serializable) != 0
                && t.Assembly != typeof(object).Assembly && t.Assembly != stubAssembly
                && !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);
        }
#pragma warning restore SYSLIB0050
    }
}
