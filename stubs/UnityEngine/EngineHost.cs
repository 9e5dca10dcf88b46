// Stand-in for the Unity engine (not the real engine): the frame loop, the script lifecycle,
// coroutines, deferred Destroy and Instantiate. A host (the start program or a test) builds a
// scene's objects and calls Frame to advance time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<(Object obj, float time)> doomed = new List<(Object, float)>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int frame;

        /// <summary>Exceptions thrown by scripts; as in Unity they are logged and the frame goes on.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        /// <summary>Called once a frame after the scripts' Update (the tween stand-in hooks in here).</summary>
        internal static event Action onUpdate;
        internal static event Action onReset;

        class Routine
        {
            public MonoBehaviour owner;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public Func<bool> wait;
            public bool done;
        }

        internal static void Register(GameObject go) => objects.Add(go);
        internal static void Register(Component c) { if (c is Behaviour b) behaviours.Add(b); if (c is Collider col) Physics.colliders.Add(col); }
        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed && g.InScene).ToList();

        /// <summary>Keeps an object out of the scene, as a prefab asset: it never wakes, Find does
        /// not see it, and only its copies made by Instantiate live.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            return go;
        }

        /// <summary>Empties the scene, including objects kept by DontDestroyOnLoad, and restarts time.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(g => g.transform != null && g.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); doomed.Clear(); routines.Clear(); exceptions.Clear();
            Physics.Reset();
            Time.Reset();
            Input.Reset();
            RenderSettings.fogColor = RenderSettings.ambientLight = default;
            SceneManagement.SceneManager.Reset();
            onReset?.Invoke();
        }

        /// <summary>Runs one frame of dt seconds: scene loads, Start, FixedUpdate and physics, Update,
        /// coroutines, tweens, then the Destroy calls that are due.</summary>
        public static void Frame(float dt = 1 / 60f)
        {
            frame++;
            Time.Advance(dt);
            SceneManagement.SceneManager.Tick();
            DestroyDue();
            foreach (Behaviour b in behaviours.ToList())
                if (!b.started && b.awoken && b.enabled && b.gameObject.Live) { b.started = true; Send(b, "Start"); }
            // FixedUpdate and the physics step run once per frame whatever dt is, whereas Unity
            // runs them on a fixed timestep, zero or more times a frame.
            Each("FixedUpdate");
            Physics.Step();
            Each("Update");
            foreach (Routine r in routines.ToList()) Resume(r);
            routines.RemoveAll(r => r.done);
            onUpdate?.Invoke();
            Each("LateUpdate");
            DestroyDue();
        }

        internal static void DestroyDue()
        {
            foreach (var d in doomed.ToList())
                if (d.time <= Time.time) { doomed.Remove(d); DestroyNow(d.obj); }
        }

        /// <summary>Runs frames of dt seconds until the given time has passed.</summary>
        public static void Run(float seconds, float dt = 1 / 60f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt) Frame(dt);
        }

        static void Each(string message)
        {
            foreach (Behaviour b in behaviours.ToList())
                if (b.started && b.enabled && !b.destroyed && b.gameObject.Live) Send(b, message);
        }

        static MethodInfo Method(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message on one component, as Unity does, private methods included.</summary>
        internal static void Send(Component c, string message, params object[] args)
        {
            MethodInfo m = Method(c.GetType(), message, args.Length);
            if (m == null) return;
            try
            {
                object result = m.Invoke(c, args);
                // Any message that returns IEnumerator starts a coroutine here, whereas Unity
                // allows this only for some messages, such as Start, and reports an error for
                // Awake or Update.
                if (result is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Fail(ex.InnerException); }
        }

        /// <summary>Calls a message on every script of a game object.</summary>
        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed) Send(mb, message, args);
        }

        static void Fail(Exception ex)
        {
            exceptions.Add(ex);
            Debug.LogException(ex);
        }

        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b) || b.destroyed) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.enabledCalled && b.gameObject.Live) { b.enabledCalled = true; Send(b, "OnEnable"); }
        }

        internal static void Sleep(Behaviour b)
        {
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            Send(b, "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool wasLive)
        {
            bool now = go.Live;
            if (now == wasLive) return;
            foreach (GameObject g in Descendants(go).ToList())
                foreach (Component c in g.components.ToList())
                    if (now) { if (g.Live) Wake(c); }
                    else if (c is Behaviour b) { Sleep(b); StopCoroutines(b as MonoBehaviour); }
        }

        static IEnumerable<GameObject> Descendants(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject g in Descendants(child.gameObject)) yield return g;
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            doomed.Add((obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            // A Transform passed here takes its whole object down, whereas Unity refuses to
            // destroy a Transform and logs an error.
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = Descendants(go).ToList();
                foreach (GameObject g in all)
                    foreach (Behaviour b in g.components.OfType<Behaviour>().ToList()) Sleep(b);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToList())
                    {
                        if (c is Behaviour b && b.awoken) Send(b, "OnDestroy");
                        c.destroyed = true;
                    }
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.parentT = null;
                foreach (GameObject g in all) g.destroyed = true;
                objects.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
                routines.ForEach(r => r.done |= r.owner.destroyed);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                if (c is Behaviour b) { Sleep(b); if (b.awoken) Send(b, "OnDestroy"); StopCoroutines(b as MonoBehaviour); }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                behaviours.Remove(c as Behaviour);
            }
            else obj.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(routine);
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            routines.ForEach(r => r.done |= ReferenceEquals(r.owner, owner) && owner is object);
        }

        static void Resume(Routine r)
        {
            if (r.done) return;
            if (r.owner.destroyed || !r.owner.gameObject.Live) { r.done = true; return; }
            if (r.wait != null && !r.wait()) return;
            Step(r);
        }

        static void Step(Routine r)
        {
            r.wait = null;
            while (r.stack.Count > 0)
            {
                bool more;
                try { more = r.stack.Peek().MoveNext(); }
                catch (Exception ex) { Fail(ex); r.done = true; return; }
                if (!more) { r.stack.Pop(); continue; }
                object y = r.stack.Peek().Current;
                int at = frame;
                switch (y)
                {
                    case WaitForSeconds w:
                        float until = Time.time + w.seconds;
                        r.wait = () => Time.time >= until - 1e-5f;
                        break;
                    case CustomYieldInstruction c:
                        r.wait = () => !c.keepWaiting;
                        break;
                    case AsyncOperation op:
                        r.wait = () => op.isDone;
                        break;
                    case IEnumerator nested:
                        r.stack.Push(nested);
                        continue;
                    // WaitForEndOfFrame and WaitForFixedUpdate fall to this case and resume on the
                    // next frame, whereas Unity resumes them at the end of the current frame or
                    // after the next fixed step.
                    default:
                        r.wait = () => frame > at;
                        break;
                }
                return;
            }
            r.done = true;
        }

        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from)
                {
                    var to = (Component)pair.Value;
                    if (from is Behaviour fb) ((Behaviour)to).isEnabled = fb.isEnabled;
                    bool engine = from.GetType().Assembly == typeof(Object).Assembly;
                    foreach (FieldInfo f in engine ? Serialization.All(from.GetType()) : Serialization.Of(from.GetType()))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            foreach (GameObject g in Descendants(copy).Where(g => g.Live))
                foreach (Component c in g.components.ToList()) Wake(c);
            return original is GameObject ? copy : map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, true) { tag = source.tag, layer = source.layer };
            map[source] = copy;
            foreach (Component c in source.components)
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(clone);
                map[c] = clone;
            }
            copy.SetActive(source.activeSelf);
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = Copy(child.gameObject, map);
                cc.transform.parentT = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return value;
                case Delegate _: return null;
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IDictionary d:
                    var nd = (IDictionary)Activator.CreateInstance(d.GetType());
                    foreach (DictionaryEntry e in d) nd[e.Key] = CopyValue(e.Value, map);
                    return nd;
                case IList l:
                    var nl = (IList)Activator.CreateInstance(l.GetType());
                    foreach (object e in l) nl.Add(CopyValue(e, map));
                    return nl;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum) return value;
            object copy = t.IsValueType ? value : Activator.CreateInstance(t, true);
            foreach (FieldInfo f in t.Assembly == typeof(Object).Assembly ? Serialization.All(t) : Serialization.Of(t))
                f.SetValue(copy, CopyValue(f.GetValue(value), map));
            return copy;
        }
    }
}
