// Stand-in for the engine's player loop, driven by the host: scene loading, lifecycle messages,
// frames with a delta time, coroutines, key presses, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly HashSet<Object> keptOnLoad = new HashSet<Object>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static int loading;

        /// <summary>Lines the engine printed (logs, opened pages, sounds, quit), newest last.</summary>
        public static readonly List<string> Log = new List<string>();
        public static bool QuitRequested { get; internal set; }
        public static IEnumerable<GameObject> RootObjects => Objects.Where(go => go.transform.parent == null).ToList();

        /// <summary>Ends everything that runs, as a fresh start of the player does.</summary>
        public static void Reset()
        {
            foreach (var go in Objects.ToList()) DestroyNow(go);
            Objects.Clear(); coroutines.Clear(); toDestroy.Clear(); keptOnLoad.Clear(); keysDown.Clear(); Log.Clear();
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Time.frameCount = 0;
            QuitRequested = false;
            AdNetwork.Reset();
        }

        /// <summary>
        /// Loads a scene: what build creates gets Awake and OnEnable only once it is all built and
        /// wired, as the engine does for a scene's objects. Objects of an earlier scene go, but for
        /// those kept by DontDestroyOnLoad.
        /// </summary>
        public static void LoadScene(Action build)
        {
            foreach (var go in RootObjects.Where(go => !keptOnLoad.Contains(go))) DestroyNow(go);
            int first = Objects.Count;
            loading++;
            try { build(); } finally { loading--; }
            foreach (var go in Objects.Skip(first).ToList())
                foreach (var c in go.components.ToList())
                    if (go.activeInHierarchy && c is Behaviour b && !b.awoken) Awaken(c);
        }

        internal static void KeepOnLoad(Object target) =>
            keptOnLoad.Add(target is Component c ? c.gameObject : target);

        internal static void Print(string line)
        {
            Log.Add(line);
            Console.WriteLine(line);
        }

        public static void PressKey(KeyCode key) => keysDown.Add(key);

        /// <summary>
        /// Runs one frame: Start for new behaviours, Update, coroutines, then destroys. A coroutine
        /// ends with its behaviour's object, as in the engine.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            // There is no time scale: scaled and unscaled delta are always equal, unlike Unity
            // with a time scale other than 1.
            Time.deltaTime = Time.unscaledDeltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            // Only Start and Update are sent each frame; there is no FixedUpdate or LateUpdate,
            // unlike Unity's loop.
            var live = Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<Behaviour>().ToList();
            foreach (var b in live.Where(b => !b.started))
                if (Runs(b)) { b.started = true; Send(b, "Start"); }
            foreach (var b in live) if (Runs(b) && b.started) Send(b, "Update");
            foreach (var co in coroutines.ToList())
            {
                if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                if (co.yieldedFrame < Time.frameCount && Ready(co.waitFor, co)) Step(co);
                if (co.done) coroutines.Remove(co);
            }
            keysDown.Clear();
            foreach (var obj in toDestroy.ToList()) DestroyNow(obj);
            toDestroy.Clear();
        }

        /// <summary>Runs frames for the given time, at the pace of the clock, as a player does.</summary>
        public static void Wait(float seconds, float deltaTime = 1f / 60f)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (float t = 0; t < seconds && !QuitRequested; t += deltaTime)
            {
                Frame(deltaTime);
                int ahead = (int)((t + deltaTime) * 1000 - clock.ElapsedMilliseconds);
                if (ahead > 0) System.Threading.Thread.Sleep(ahead);
            }
        }

        static bool Runs(Behaviour b) => !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy;

        internal static void Awaken(Component c)
        {
            if (loading > 0 || !(c is Behaviour b) || b.destroyed) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (loading > 0) return;
            foreach (var c in go.components.ToList())
            {
                if (nowActive) Awaken(c);
                else if (c is Behaviour b && b.awoken && b.enabled) Send(b, "OnDisable");
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, nowActive);
        }

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static void Send(Component target, string message)
        {
            var type = target.GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            // A Start or other message declared as an IEnumerator returns its iterator here unrun,
            // so its body never executes, whereas Unity runs such a Start as a coroutine.
            try { method?.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(co => ReferenceEquals(co.owner, owner))) co.done = true;
        }

        /// <summary>
        /// WaitForEndOfFrame and WaitForFixedUpdate, like null, only wait for the next frame's
        /// coroutine pass, whereas Unity resumes them at the end of the same frame or after the
        /// next physics step.
        /// </summary>
        static bool Ready(object waitFor, Coroutine co) => waitFor switch
        {
            WaitForSeconds _ => Time.time >= co.resumeAt,
            Coroutine other => other.done,
            _ => true,
        };

        // Runs the routine up to its next yield; a yielded routine runs inside it, as the engine does.
        static void Step(Coroutine co)
        {
            while (co.stack.Count > 0 && !co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (!moved) { co.stack.Pop(); continue; }
                if (top.Current is IEnumerator inner) { co.stack.Push(inner); continue; }
                co.waitFor = top.Current;
                co.yieldedFrame = Time.frameCount;
                if (co.waitFor is WaitForSeconds wait) co.resumeAt = Time.time + wait.seconds;
                return;
            }
            co.done = true;
        }

        internal static void Destroy(Object obj)
        {
            if (obj) toDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go && go.activeInHierarchy) ActivationChanged(go, false);
            if (obj is Behaviour b && b.awoken && b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnDisable");
            Vanish(obj);
        }

        // Marks the object gone first, so that it is no longer found, then sends OnDestroy.
        static void Vanish(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                go.transform.parent?.children.Remove(go.transform);
                Objects.Remove(go);
                foreach (var child in go.transform.children.ToList()) Vanish(child.gameObject);
                foreach (var c in go.components) Vanish(c);
            }
            else if (obj is Behaviour b && b.awoken) Send(b, "OnDestroy");
        }

        /// <summary>
        /// Clones the object's whole tree with its components. Serialized fields are copied, and a
        /// reference into the original tree points at the matching object of the clone.
        /// </summary>
        internal static Object Instantiate(Object original)
        {
            var sourceRoot = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject clone = null;
            loading++;
            try
            {
                clone = CloneTree(sourceRoot, null, map);
                clone.name = sourceRoot.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from) CopyFields(from, pair.Value, from.GetType(), map);
            }
            finally { loading--; }
            if (clone.activeInHierarchy) ActivationChanged(clone, true);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            foreach (var c in source.components.Where(c => !c.destroyed))
                map[c] = c is Transform ? copy.transform : copy.AddComponent(c.GetType());
            var from = (RectTransform)source.transform;
            var to = (RectTransform)copy.transform;
            to.SetParent(parent);
            to.localPosition = from.localPosition; to.localScale = from.localScale;
            to.localRotation = from.localRotation; to.sizeDelta = from.sizeDelta;
            if (from.parent == null) to.localPosition = from.position;
            foreach (var child in source.transform.children) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            for (var t = type; t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute))) || f.IsDefined(typeof(SerializeField));
                    if (!serialized || f.IsInitOnly || !Serializable(f.FieldType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
                }
            }
        }

        static bool Serializable(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray && Serializable(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]))
            || (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t));

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                // A null field stays null in the clone; Unity's serializer instead fills a null
                // field of a plain serializable class with a new instance.
                case null: return null;
                case Object obj: return map.TryGetValue(obj, out var mapped) ? mapped : obj;
                case string _: return value;
                case Array array:
                    var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), type.GetElementType(), map), i);
                    return copy;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(type);
                    foreach (var item in list) newList.Add(CopyValue(item, type.GetGenericArguments()[0], map));
                    return newList;
            }
            if (type.IsValueType) return value;
            var instance = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, instance, value.GetType(), map);
            return instance;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        /// <summary>
        /// Same as time, where Unity gives the time of the latest fixed step.
        /// </summary>
        public static float fixedTime => time;
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// Only Escape is defined, unlike Unity's full key list.
    /// </summary>
    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }
}
