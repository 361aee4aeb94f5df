// Stand-in for the engine's player loop: wakes, starts and updates scripts, runs coroutines,
// invokes and timers, "renders" a blank frame for camera filters, destroys objects and loads
// scenes at the end of a frame. The host drives it one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Pending
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public int frame;
            public Action action;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        private static readonly List<Pending> _timers = new List<Pending>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static bool loading, makingAssets;
        internal static int pendingScene = -1;

        /// <summary>Exceptions thrown by scripts, printed as they happen; the game goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static IEnumerable<GameObject> Roots
        {
            get { return objects.Where(g => !g.destroyed && g.transform.parent == null).ToList(); }
        }

        /// <summary>Forgets every object, timer, asset and setting, as a new start of the player.</summary>
        public static void Reset()
        {
            foreach (var g in objects)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            objects.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear(); _timers.Clear(); Errors.Clear();
            Resources.assets.Clear();
            SceneManagement.SceneManager.builders.Clear();
            PlayerPrefs.Reload();
            Time.Reset();
            Input.mousePosition = Vector3.zero;
            pendingScene = -1;
        }

        /// <summary>Runs action once unscaledSeconds have passed, at the start of a later frame.</summary>
        public static void After(float unscaledSeconds, Action action)
        {
            _timers.Add(new Pending { due = Time.unscaledTime + unscaledSeconds, frame = Time.frameCount, action = action });
        }

        /// <summary>Builds objects that are assets (prefabs): they are not in the scene and never wake.</summary>
        public static T MakeAsset<T>(Func<T> make)
        {
            makingAssets = true;
            try { return make(); } finally { makingAssets = false; }
        }

        public static void Frame(float dt)
        {
            Time.Advance(dt);
            foreach (var t in _timers.Where(t => t.frame < Time.frameCount && t.due <= Time.unscaledTime).ToList())
            {
                _timers.Remove(t);
                Guard(t.action);
            }
            var behaviours = Live().ToList();
            foreach (var b in behaviours)
                if (Running(b) && !b.started) { b.started = true; Call(b, "Start"); }
            // Only Start and Update are called in this loop; Unity also runs FixedUpdate and
            // LateUpdate, which scripts here never receive.
            foreach (var b in behaviours)
                if (Running(b) && b.started) Call(b, "Update");
            // A coroutine resumes only after yielding null, WaitForSeconds or WaitForEndOfFrame.
            // Yielding anything else, such as a nested IEnumerator or Coroutine, leaves it waiting
            // for good, whereas Unity waits for the nested routine to finish.
            foreach (var c in coroutines.ToList())
                if (c.frame < Time.frameCount && (c.wait == null || c.wait is WaitForSeconds && c.until <= Time.time)) Resume(c);
            foreach (var i in invokes.Where(i => i.frame < Time.frameCount && i.due <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (i.owner != null) Call(i.owner, i.method);
            }
            Render();
            foreach (var c in coroutines.ToList())
                if (c.wait is WaitForEndOfFrame) Resume(c);
            FlushDestroyed();
            if (pendingScene >= 0) LoadScene();
        }

        /// <summary>The application gains or loses focus.</summary>
        public static void Focus(bool focus)
        {
            foreach (var b in Live().ToList())
                if (b.awoken && b.gameObject.activeInHierarchy) Call(b, "OnApplicationFocus", focus);
        }

        private static IEnumerable<Behaviour> Live()
        {
            return objects.Where(g => !g.destroyed).SelectMany(g => g.components.OfType<Behaviour>());
        }

        private static bool Running(Behaviour b)
        {
            return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
        }

        /// <summary>A blank frame for each enabled filter on an active camera.</summary>
        private static void Render()
        {
            foreach (var b in Live().Where(b => Running(b) && b.GetComponent<Camera>() != null).ToList())
                if (Method(b.GetType(), "OnRenderImage", 2) != null)
                    Call(b, "OnRenderImage", new RenderTexture(Screen.width, Screen.height, 0), null);
        }

        private static void Resume(Coroutine c)
        {
            if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); return; }
            Step(c);
            if (c.done) coroutines.Remove(c);
        }

        internal static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
                c.wait = c.routine.Current;
                c.frame = Time.frameCount;
                if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
            }
            catch (Exception e)
            {
                c.done = true;
                Report(e);
            }
        }

        private static MethodInfo Method(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (!_methods.TryGetValue(key, out var m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                _methods[key] = m;
            }
            return m;
        }

        /// <summary>Calls a script's method by name, as the engine does; false when there is none.</summary>
        public static bool Call(object target, string name, params object[] args)
        {
            var m = Method(target.GetType(), name, args.Length);
            if (m == null) return false;
            Invoke(target, m, args);
            return true;
        }

        /// <summary>Invokes a method, printing what it throws.</summary>
        public static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return null;
        }

        private static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Report(e); }
        }

        private static void Report(Exception e)
        {
            Errors.Add(e);
            var at = (e.StackTrace ?? string.Empty).Split('\n').FirstOrDefault()?.Trim();
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + " " + at);
        }

        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b) || b.awoken || b.destroyed) return;
            b.awoken = true;
            Call(b, "Awake");
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        private static List<GameObject> Tree(GameObject root, bool activeOnly)
        {
            var list = new List<GameObject>();
            void Walk(GameObject g)
            {
                if (activeOnly && !g.active) return;
                list.Add(g);
                foreach (var child in g.transform.children.ToList()) Walk(child.gameObject);
            }
            Walk(root);
            return list;
        }

        private static void WakeTree(GameObject root)
        {
            foreach (var g in Tree(root, true))
                foreach (var c in g.components.ToList())
                    if (g.activeInHierarchy) Wake(c);
        }

        /// <summary>Runs the wake-up or the switch-off of a subtree whose activeInHierarchy changed.</summary>
        internal static void Activated(GameObject root, bool on)
        {
            if (on) { WakeTree(root); return; }
            foreach (var g in Tree(root, true))
                foreach (var b in g.components.OfType<Behaviour>().ToList())
                {
                    if (b.awoken && b.enabled) Call(b, "OnDisable");
                    coroutines.RemoveAll(c => c.owner == b);
                }
        }

        private static void FlushDestroyed()
        {
            while (destroyQueue.Count > 0)
            {
                var o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (o.destroyed) continue;
                if (o is GameObject g) DestroyTree(g);
                else if (o is Component c && !(c is Transform)) DestroyComponent(c);
                else if (!(o is Component)) o.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.awoken && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
                if (b.awoken) Call(b, "OnDestroy");
                coroutines.RemoveAll(x => x.owner == b);
                invokes.RemoveAll(x => x.owner == b);
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        private static void DestroyTree(GameObject root)
        {
            var tree = Tree(root, false);
            foreach (var g in tree)
                foreach (var c in g.components.ToList()) if (!(c is Transform)) DestroyComponent(c);
            foreach (var g in tree)
            {
                g.destroyed = true;
                g.transform.destroyed = true;
                objects.Remove(g);
            }
            root.transform.parent?.children.Remove(root.transform);
        }

        private static void LoadScene()
        {
            int index = pendingScene;
            pendingScene = -1;
            foreach (var g in Roots) if (!g.kept) DestroyTree(g);
            coroutines.RemoveAll(c => c.owner == null || c.owner.destroyed);
            BuildScene(index);
        }

        /// <summary>Builds scene i with its registered builder, then wakes its objects in order.</summary>
        public static void BuildScene(int index)
        {
            var before = new HashSet<GameObject>(objects);
            loading = true;
            try { SceneManagement.SceneManager.builders[index](); }
            finally { loading = false; }
            foreach (var g in objects.Where(g => !before.Contains(g) && g.transform.parent == null).ToList()) WakeTree(g);
        }

        // Cloning: the GameObject tree, each component with its public (and, for the engine's own
        // types, all) fields copied, references into the tree pointed at the copies.
        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            // Only GameObjects and components can be copied here; Unity's Instantiate also copies
            // other objects such as ScriptableObjects, where this throws.
            if (src == null) throw new NotSupportedException("Instantiate of " + original?.GetType().Name);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CloneTree(src, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            copy.name = src.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            else copy.transform.localPosition = src.transform.position;
            if (!copy.isAsset && !loading && copy.activeInHierarchy) WakeTree(copy);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var rect = src.transform as RectTransform;
            var go = rect != null ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.active = src.active;
            go.tag = src.tag;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            if (rect != null) ((RectTransform)go.transform).CopyFrom(rect);
            foreach (var c in src.components)
                if (!(c is Transform)) map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (var child in src.transform.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.parentInternal = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            if (src is Behaviour b) ((Behaviour)dst).SetEnabledSilently(b.enabled);
            for (var t = src.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || engineType || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly)
                        f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        private static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var type = v.GetType();
            // Delegates are shared with the copy; Unity does not serialise them, so a clone there
            // keeps what its own constructor set.
            if (type.IsPrimitive || type.IsEnum || type.IsValueType || v is string || v is Delegate) return v;
            if (v is Array a)
            {
                var n = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList list && type.IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(type);
                foreach (var e in list) n.Add(CopyValue(e, map));
                return n;
            }
            // A [Serializable] class is deep-copied only when it is declared outside any
            // namespace; Unity serialises such classes wherever they are declared.
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Namespace == null)
            {
                var n = RuntimeHelpers.GetUninitializedObject(type);
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(n, CopyValue(f.GetValue(v), map));
                return n;
            }
            // Any other reference value, such as a dictionary or a class without [Serializable],
            // is handed to the copy as the very same object. Unity does not serialise these
            // fields, so a clone there keeps its own initial value.
            return v;
        }
    }
}
