// Stand-in for the Unity engine's player loop, for the host program to drive: the scene's objects,
// messages (OnEnable, Start, FixedUpdate, Update, OnDrawGizmos, OnDrawGizmosSelected), coroutines,
// Instantiate with reference remapping, deferred Destroy, and the input and file dialog the host feeds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messageCache = new Dictionary<(Type, string, int), MethodInfo>();
        static bool loading;
        internal static bool inFixedUpdate;
        internal static int frame;
        internal static float time;

        /// <summary>The output that Debug.Log and the engine's messages go to.</summary>
        public static TextWriter Out => Console.Out;

        /// <summary>The object whose OnDrawGizmosSelected runs, as the editor's selection.</summary>
        public static GameObject Selected { get; set; }

        public static bool QuitRequested { get; internal set; }

        /// <summary>Forgets every object and all time, input, dialog and random state.</summary>
        public static void Reset()
        {
            objects.Clear();
            components.Clear();
            pendingDestroy.Clear();
            routines.Clear();
            loading = false;
            frame = 0;
            time = 0;
            Time.timeScale = 1;
            Selected = null;
            QuitRequested = false;
            Input.Reset();
            PlayerPrefs.Reload();
            SimpleFileBrowser.FileBrowser.Reset();
            Random.Reset();
            Physics.Reset();
        }

        /// <summary>From here until StartScene, objects are built as a scene file is read: no OnEnable yet.</summary>
        public static void BeginScene() => loading = true;

        /// <summary>The scene is loaded: OnEnable runs on every active component, in creation order.</summary>
        public static void StartScene()
        {
            loading = false;
            foreach (var go in objects.ToList())
                if (go.transform.parentTransform == null) RefreshActivation(go);
        }

        /// <summary>Takes the object and its children out of the running scene, as a prefab asset.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (var g in Tree(go))
            {
                g.isPrefab = true;
                objects.Remove(g);
                foreach (var c in g.components) components.Remove(c);
            }
            return go;
        }

        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>The object's live components, its Transform first, as the inspector lists them.</summary>
        public static IReadOnlyList<Component> Components(GameObject go) => go.components.Where(c => !c.destroyed).ToList();

        /// <summary>NAME, or NAME#K for the K-th live scene object of that name.</summary>
        public static GameObject Find(string spec)
        {
            string name = spec;
            int k = 0, hash = spec.LastIndexOf('#');
            if (hash > 0 && int.TryParse(spec.Substring(hash + 1), out int n)) { name = spec.Substring(0, hash); k = n; }
            var all = objects.Where(o => !o.destroyed && o.name == name).ToList();
            return k < all.Count ? all[k] : null;
        }

        public static void Press(KeyCode key) => Input.Press(key);
        public static void Release(KeyCode key) => Input.Release(key);
        public static void MoveMouse(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);
        public static void Scroll(float v) => Input.pendingScroll = v;
        public static void AnswerDialog(string path) => SimpleFileBrowser.FileBrowser.Answer(true, path);
        public static void CancelDialog() => SimpleFileBrowser.FileBrowser.Answer(false, null);

        public static void ReportException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            string at = e.StackTrace?.Split('\n').FirstOrDefault(l => l.Trim().StartsWith("at "))?.Trim() ?? "";
            Out.WriteLine(e.GetType().Name + ": " + e.Message + (at.Length > 0 ? " (" + at + ")" : ""));
        }

        /// <summary>One frame of FrameTime seconds.</summary>
        public static void Frame()
        {
            // Each frame advances game time by exactly FrameTime times timeScale, unlike Unity,
            // where the frame length follows real elapsed time.
            frame++;
            time += FrameTime * Time.timeScale;
            Input.BeginFrame();
            var live = components.ToList();
            foreach (var c in live)
                if (Runs(c) && !c.started)
                {
                    c.started = true;
                    Send(c, "Start");
                }
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs once per frame here, since each frame is one fixed step long;
                // Unity runs it zero or more times per frame to keep pace with its fixed timestep.
                inFixedUpdate = true;
                foreach (var c in live)
                    if (Runs(c) && c.started) Send(c, "FixedUpdate");
                Physics.Step(FrameTime);
                inFixedUpdate = false;
            }
            foreach (var c in live)
                if (Runs(c) && c.started) Send(c, "Update");
            StepRoutines();
            // Gizmo messages go out every frame here; Unity sends OnDrawGizmos and
            // OnDrawGizmosSelected only when the editor draws gizmos, and never in a built player.
            foreach (var c in live)
                if (Runs(c)) Send(c, "OnDrawGizmos");
            if (Selected != null && Selected.activeInHierarchy)
                foreach (var g in Tree(Selected).ToList())
                    foreach (var c in g.components.ToList())
                        if (Runs(c)) Send(c, "OnDrawGizmosSelected");
            Input.EndFrame();
            FlushDestroys();
        }

        static bool Runs(Component c) => c is MonoBehaviour && !c.destroyed && c.owner.activeInHierarchy;

        /// <summary>Calls the message by name, private or public; an exception is printed and the frame goes on.</summary>
        internal static void Send(Component c, string message, params object[] args)
        {
            var type = c.GetType();
            var key = (type, message, args.Length);
            if (!messageCache.TryGetValue(key, out var m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
                messageCache[key] = m;
            }
            if (m == null) return;
            try
            {
                object r = m.Invoke(c, args);
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (Exception e)
            {
                ReportException(e);
            }
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.owner = go;
            InitSerialized(c);
            go.components.Add(c);
            if (go.isPrefab) return;
            components.Add(c);
            if (!loading && go.activeInHierarchy)
            {
                // Only OnEnable is sent when a component is attached; no Awake message is sent
                // here, while Unity sends Awake before the first OnEnable.
                c.enabledCalled = true;
                Send(c, "OnEnable");
            }
        }

        /// <summary>OnEnable for components that have become active in the hierarchy under go.</summary>
        internal static void RefreshActivation(GameObject go)
        {
            if (loading || go.isPrefab) return;
            foreach (var g in Tree(go).ToList())
                foreach (var c in g.components.ToList())
                {
                    // A component that stops being active in the hierarchy only has its flag
                    // cleared, so a later activation sends OnEnable again; no OnDisable is sent,
                    // unlike Unity.
                    bool now = !c.destroyed && g.activeInHierarchy;
                    if (now && !c.enabledCalled)
                    {
                        c.enabledCalled = true;
                        Send(c, "OnEnable");
                    }
                    else if (!now) c.enabledCalled = false;
                }
        }

        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
                foreach (var g in Tree(child.owner))
                    yield return g;
        }

        // ---- Instantiate ----

        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            RefreshActivation(copy);
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.lp = source.transform.lp;
            copy.transform.lr = source.transform.lr;
            copy.transform.ls = source.transform.ls;
            if (source.transform is RectTransform rs) ((RectTransform)copy.transform).sizeDelta = rs.sizeDelta;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.owner = copy;
                copy.components.Add(cc);
                components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.children)
            {
                var cc = CloneTree(child.owner, map);
                cc.transform.parentTransform = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
            for (var t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engineType ? !f.IsInitOnly : IsSerialized(f))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var c) ? c : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when v.GetType().IsGenericType:
                    var l = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in list) l.Add(CopyValue(x, map));
                    return l;
            }
            var type = v.GetType();
            if (type.IsClass && type.IsSerializable)
            {
                var copy = Activator.CreateInstance(type, true);
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, CopyValue(f.GetValue(v), map));
                return copy;
            }
            return v;
        }

        /// <summary>Unity's rule: public or [SerializeField], not static, readonly or [NonSerialized], of a serializable type.</summary>
        static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && SerializableType(f.FieldType, true);

        static bool SerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && SerializableType(t.GetElementType(), false);
            if (t.IsGenericType) return allowCollection && t.GetGenericTypeDefinition() == typeof(List<>) && SerializableType(t.GetGenericArguments()[0], false);
            if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
            return t.IsSerializable && !t.IsAbstract && (t.IsClass || t.IsValueType);
        }

        /// <summary>As Unity's serializer leaves them: strings "", arrays empty, lists and serializable classes new.</summary>
        static void InitSerialized(Component c)
        {
            if (c.GetType().Assembly == typeof(Engine).Assembly) return;
            for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || f.GetValue(c) != null) continue;
                    var ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(c, "");
                    else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType || (ft.IsClass && !typeof(Object).IsAssignableFrom(ft)))
                        f.SetValue(c, Activator.CreateInstance(ft, true));
                }
        }

        // ---- Destroy ----

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            pendingDestroy.Add((obj, time + delay));
        }

        /// <summary>Destroys what is due: called at the end of each frame, and by the host after a UI event.</summary>
        public static void FlushDestroys()
        {
            var due = pendingDestroy.Where(p => p.at <= time + 1e-5f).ToList();
            pendingDestroy.RemoveAll(p => p.at <= time + 1e-5f);
            foreach (var (obj, _) in due)
            {
                if (obj.destroyed) continue;
                if (obj is GameObject go)
                {
                    go.transform.parentTransform?.children.Remove(go.transform);
                    foreach (var g in Tree(go).ToList())
                    {
                        g.destroyed = true;
                        objects.Remove(g);
                        foreach (var c in g.components)
                        {
                            c.destroyed = true;
                            components.Remove(c);
                        }
                    }
                    if (Selected == go) Selected = null;
                }
                else if (obj is Component c)
                {
                    c.destroyed = true;
                    c.owner?.components.Remove(c);
                    components.Remove(c);
                }
                else obj.destroyed = true;
            }
        }

        // ---- Coroutines ----

        sealed class Routine
        {
            public MonoBehaviour owner;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public float resumeAt;
            public int lastFrame;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, lastFrame = frame };
            r.stack.Push(body);
            if (Advance(r)) routines.Add(r);
            // The returned Coroutine is a new object that is not linked to the routine, so the
            // routine cannot be found through it, unlike Unity's handle.
            return new Coroutine();
        }

        /// <summary>Runs the routine to its next wait; false when it has ended.</summary>
        static bool Advance(Routine r)
        {
            while (r.stack.Count > 0)
            {
                var top = r.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    ReportException(e);
                    return false;
                }
                if (!more)
                {
                    r.stack.Pop();
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                r.resumeAt = y is WaitForSeconds w ? time + w.seconds : float.NegativeInfinity;
                r.lastFrame = frame;
                return true;
            }
            return false;
        }

        static void StepRoutines()
        {
            foreach (var r in routines.ToList())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                    continue;
                }
                if (r.lastFrame >= frame || time + 1e-5f < r.resumeAt) continue;
                if (!Advance(r)) routines.Remove(r);
            }
        }
    }
}
