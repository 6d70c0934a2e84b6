// Stand-in only (Unity has no such class): what Unity's player does around the scripts. It loads a
// scene (builds objects, then awakes and starts them), runs frames with the messages, coroutines and
// invokes of the life cycle, sets input, registers Resources prefabs, clones objects, and resets all
// static state between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float time;
        }

        internal static List<GameObject> gameObjects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static HashSet<Component> awakened = new HashSet<Component>();
        internal static HashSet<Component> started = new HashSet<Component>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        static bool loading;
        static bool inEndOfFrame;

        /// <summary>The names of the clips that audio sources played, in order.</summary>
        public static readonly List<string> played = new List<string>();

        /// <summary>Where Debug writes its lines (standard output unless set).</summary>
        public static Action<string> log = Console.WriteLine;

        /// <summary>Forgets every object, the time, the input, PlayerPrefs and the static fields of the game's
        /// assemblies, then points persistentDataPath at the given folder.</summary>
        public static void Reset(string persistentDataPath)
        {
            gameObjects.Clear(); components.Clear(); awakened.Clear(); started.Clear();
            coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); prefabs.Clear(); played.Clear();
            Time.frameCount = 0;
            Time.fixedCount = 0;
            Input.Reset();
            Screen.width = 1080;
            Screen.height = 1920;
            log = Console.WriteLine;
            Random.InitState(Environment.TickCount);
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Load();
            Assembly engine = typeof(Engine).Assembly;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (Array.Find(a.GetReferencedAssemblies(), n => n.Name == engine.GetName().Name) == null) continue;
                foreach (Type t in a.GetTypes())
                {
                    if (t.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute)) || t.ContainsGenericParameters) continue;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                }
            }
        }

        /// <summary>Builds the scene's objects, then gives each active one Awake and OnEnable, in creation
        /// order; Start follows before the first Update.</summary>
        public static void LoadScene(Action build)
        {
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (Component c in components.ToArray())
                if (c.gameObject.activeInHierarchy) AwakeAndEnable(c);
        }

        /// <summary>Marks an object as an asset (a prefab): it is not in the scene, gets no messages and is
        /// only cloned.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.isPrefab = true;
            return go;
        }

        /// <summary>Registers a prefab that Resources.Load finds under the path.</summary>
        public static void RegisterPrefab(string path, GameObject go)
        {
            prefabs[path] = Prefab(go);
        }

        /// <summary>The scene's objects (prefabs left out), in creation order.</summary>
        public static List<GameObject> Objects()
        {
            return gameObjects.FindAll(g => { Transform t = g.transform; while (t.parent != null) t = t.parent; return !t.gameObject.isPrefab; });
        }

        /// <summary>Holds one finger at a screen point (pixels) from the next frame on.</summary>
        public static void Press(Vector2 position) { Input.Press(position); }

        /// <summary>Lifts the finger: the next frame sees the touch end.</summary>
        public static void Release() { Input.Release(); }

        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void RunSeconds(float seconds)
        {
            RunFrames(Math.Max(1, (int)Math.Ceiling(seconds * 60 - 1e-3)));
        }

        /// <summary>One frame: Start where due, fixed steps, Update, invokes, coroutines, end of frame,
        /// then the destroyed objects go.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Input.NextFrame();
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour m && !started.Contains(m) && m.isActiveAndEnabled && awakened.Contains(m))
                {
                    started.Add(m);
                    Call(m, "Start", null);
                }
            // Fixed steps follow the frame count alone: frame 1 gets none, frames 2 to 6 get one
            // each, frame 7 gets none, and so on. That is five in every six frames, or 50 a second
            // at the 60 frames a second that RunSeconds counts. Unity instead fits the number of
            // fixed steps in a frame to the time that frame took.
            while ((Time.fixedCount + 1) * 6 <= Time.frameCount * 5)
            {
                Time.fixedCount++;
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                Time.inFixedStep = false;
            }
            Broadcast("Update");
            foreach (Invocation inv in invokes.ToArray())
                if (inv.time <= Time.time + 1e-4f)
                {
                    invokes.Remove(inv);
                    if (inv.target) Call(inv.target, inv.method, null);
                }
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && !c.endOfFrame && c.yieldFrame < Time.frameCount && c.resumeTime <= Time.time + 1e-4f && Finished(c.waitFor))
                    Step(c);
            Broadcast("LateUpdate");
            inEndOfFrame = true;
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.endOfFrame && c.yieldFrame <= Time.frameCount) Step(c);
            inEndOfFrame = false;
            coroutines.RemoveAll(c => c.done);
            foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
        }

        static bool Finished(object waitFor) { return !(waitFor is Coroutine c) || c.done; }

        static void Broadcast(string message)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour m && started.Contains(m) && m.isActiveAndEnabled) Call(m, message, null);
        }

        /// <summary>Runs a coroutine to its next yield and records what it waits for.</summary>
        internal static void Step(Coroutine c)
        {
            while (true)
            {
                if (c.done || !c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
                IEnumerator top = c.stack.Peek();
                if (!top.MoveNext())
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                object y = top.Current;
                c.waitFor = null;
                c.endOfFrame = false;
                c.resumeTime = 0;
                c.yieldFrame = Time.frameCount;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                // WaitForSecondsRealtime is timed on the same clock as WaitForSeconds here, while
                // Unity waits for it in unscaled real time, whatever Time.timeScale is.
                if (y is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
                else if (y is WaitForSecondsRealtime r) c.resumeTime = Time.time + r.seconds;
                else if (y is WaitForEndOfFrame) { c.endOfFrame = true; if (inEndOfFrame) c.yieldFrame++; }
                else c.waitFor = y;
                return;
            }
        }

        /// <summary>Calls a message method (private too) by reflection, with no argument or one.</summary>
        internal static bool Call(object target, string method, object arg)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != method) continue;
                    ParameterInfo[] ps = mi.GetParameters();
                    if (ps.Length > 1 || (ps.Length == 1 && arg == null)) continue;
                    object result;
                    try { result = mi.Invoke(target, ps.Length == 0 ? null : new[] { arg }); }
                    catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); return true; }
                    if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
                    return true;
                }
            }
            return false;
        }

        internal static Component AddComponent(GameObject go, Type type, bool awake)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            components.Add(c);
            FillSerializedDefaults(c);
            if (awake && !loading && go.activeInHierarchy) AwakeAndEnable(c);
            return c;
        }

        static void AwakeAndEnable(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (awakened.Add(c)) Call(c, "Awake", null);
            if (c is Behaviour b && b.enabledValue && c.gameObject.activeInHierarchy) Call(c, "OnEnable", null);
        }

        /// <summary>An object has just become active in the hierarchy: its components and its active
        /// children's get Awake (the first time) and OnEnable.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) if (go.activeInHierarchy) AwakeAndEnable(c);
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelfValue) Activate(child.gameObject);
        }

        /// <summary>An object is about to become inactive: OnDisable down the hierarchy, and its
        /// coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Transform child in go.transform) Deactivate(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.enabledValue && awakened.Contains(c)) Call(c, "OnDisable", null);
                if (c is MonoBehaviour m) m.StopAllCoroutines();
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                Deactivate(go);
                go.activeSelfValue = false;
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                // Every component of the object gets OnDestroy here, even one that never had Awake
                // because its object was never active, while Unity sends OnDestroy only to objects
                // that have previously been active.
                foreach (Component c in go.components) { Call(c, "OnDestroy", null); c.destroyed = true; components.Remove(c); }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                gameObjects.Remove(go);
                go.destroyed = true;
            }
            else if (o is Component c)
            {
                // A component destroyed on its own gets OnDisable but no OnDestroy here, while
                // Unity also sends OnDestroy to a destroyed script that had been active.
                if (c is Behaviour b && b.enabledValue && c.gameObject.activeInHierarchy && awakened.Contains(c)) Call(c, "OnDisable", null);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                components.Remove(c);
            }
            else o.destroyed = true;
        }

        static bool IsSerialized(FieldInfo f)
        {
            return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute));
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null && t != typeof(string);
        }

        /// <summary>As Unity's serialiser: null strings, lists, arrays, serialisable classes and UnityEvents
        /// get empty instances.</summary>
        static void FillSerializedDefaults(object o)
        {
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                if (f.GetValue(o) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
                else if (IsSerializableClass(t) || t == typeof(Events.UnityEvent)) { object v = Activator.CreateInstance(t); FillSerializedDefaults(v); f.SetValue(o, v); }
            }
        }

        /// <summary>Instantiate: clones a GameObject with its children and components (serialised fields
        /// copied; references into the original pointed at the clone's own parts), a component's object,
        /// or a Mesh.</summary>
        internal static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (original is Mesh mesh) return mesh.Copy();
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                if (pair.Key is Component from && !(from is Transform))
                    foreach (FieldInfo f in Fields(from.GetType()))
                        f.SetValue(pair.Value, CopyValue(f.GetValue(from), map));
            if (parent != null) clone.transform.SetParent(parent, worldStays);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Value is Component c && !(c is Transform) && c.gameObject.activeInHierarchy) AwakeAndEnable(c);
            return original is Component ? map[original] : clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag };
            go.activeSelfValue = source.activeSelfValue;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = AddComponent(go, c.GetType(), false);
                if (c is Behaviour b) ((Behaviour)copy).enabledValue = b.enabledValue;
                map[c] = copy;
            }
            foreach (Transform child in source.transform)
            {
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            // Unity's Instantiate leaves a field that holds a Mesh pointing at the same Mesh as
            // the original, but here each clone gets its own copy. Other objects outside the
            // cloned hierarchy stay shared, as in Unity.
            if (value is Object o)
            {
                // A clone's mesh is its own copy, shared by its filter and collider.
                if (o is Mesh m && !map.ContainsKey(m)) map[m] = m.Copy();
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsArray)
            {
                Array src = (Array)value, dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), map), i);
                return dst;
            }
            if (value is IList list && t.IsGenericType)
            {
                IList dst = (IList)Activator.CreateInstance(t);
                foreach (object item in list) dst.Add(CopyValue(item, map));
                return dst;
            }
            if (IsSerializableClass(t))
            {
                object dst = Activator.CreateInstance(t);
                foreach (FieldInfo f in Fields(t)) f.SetValue(dst, CopyValue(f.GetValue(value), map));
                return dst;
            }
            // Any other reference is returned as it is, so a Dictionary, or an object of a class
            // without [Serializable], ends up shared by the original and the clone. Unity does not
            // serialise such a field, so there the clone keeps its own initial value.
            return value;
        }
    }
}
