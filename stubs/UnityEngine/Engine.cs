// Stand-in for the Unity engine's player loop: object registry, Awake/OnEnable/Start/Update/LateUpdate/
// OnDisable/OnDestroy in Unity's order, Invoke, coroutines, Instantiate and end-of-frame Destroy, scene
// loads. `Host` is the stand-in's own entry: the host program (example/ or a test) advances frames with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's handle on the engine stand-in (not part of Unity).</summary>
    public static class Host
    {
        public static bool QuitRequested { get; internal set; }
        /// <summary>Web requests (WWW, UnityWebRequest) not answered yet.</summary>
        public static int WebRequests { get { return Http.pending; } }

        /// <summary>Runs one frame of dt seconds (scaled by Time.timeScale for game time).</summary>
        public static void Frame(float dt = 1f / 30f) { Engine.Frame(dt); }

        /// <summary>Runs frames of dt seconds until the given time has passed or Application.Quit was called.</summary>
        public static void Run(float seconds, float dt = 1f / 30f)
        {
            for (float t = 0; t < seconds - dt * 0.5f && !QuitRequested; t += dt) Engine.Frame(dt);
        }

        /// <summary>Destroys every object and clears time, input, scene and the PlayerPrefs cache.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Engine.Live()) if (go.transform.parentT == null) Engine.DestroyNow(go);
            Engine.Clear();
            Time.Reset();
            Input.Clear();
            PlayerPrefs.Unload();
            Resources.Unload();
            QuitRequested = false;
            SceneManager.active = new Scene("");
        }

        /// <summary>A key that is down during the next frame (GetKeyDown true in it).</summary>
        public static void PressKey(KeyCode key) { Input.pendingKeys.Add(key); }
        /// <summary>Touches seen during the next frame.</summary>
        public static void SetTouches(params Touch[] touches) { Input.pendingTouches = touches; }
        public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }
    }

    internal static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static string pendingScene;

        class Invocation { public MonoBehaviour owner; public string method; public float time, repeat; }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static List<GameObject> Live() { return objects.FindAll(o => !o.isDestroyed); }
        internal static void Clear() { objects.Clear(); invokes.Clear(); coroutines.Clear(); toDestroy.Clear(); pendingScene = null; }

        // ---------- messages ----------
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == args) { found = m; break; }
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls a message by name, with or without its one argument; false when there is none.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool allowArg = false)
        {
            MethodInfo m = allowArg ? FindMethod(mb.GetType(), name, 1) : null;
            object[] args = null;
            if (m != null) args = new[] { arg };
            else m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(mb, args);
                // Any message whose method returns an IEnumerator is run as a coroutine here, with
                // Awake, Update and Invoke targets included. Unity does this for Start and some
                // event messages, but it logs an error for an Update written as a coroutine.
                if (r is IEnumerator e) StartCoroutine(mb, e, null);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            return true;
        }

        // ---------- lifecycle ----------
        internal static void AwakeAndEnable(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.isDestroyed) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabledField && !mb.onEnabled && !mb.isDestroyed && mb.go.activeInHierarchy) Enable(mb);
        }
        internal static void Enable(MonoBehaviour mb) { mb.onEnabled = true; Call(mb, "OnEnable"); }
        internal static void Disable(MonoBehaviour mb) { mb.onEnabled = false; Call(mb, "OnDisable"); }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (nowActive)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!go.activeInHierarchy) return;
                    AwakeAndEnable(c);
                }
                foreach (Transform child in go.transform.children.ToArray())
                    if (child.go.activeSelfField && go.activeInHierarchy) ActivationChanged(child.go, true);
            }
            else
            {
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.onEnabled) { Disable(mb); StopCoroutines(mb, r => true); }
                foreach (Transform child in go.transform.children.ToArray())
                    if (child.go.activeSelfField) ActivationChanged(child.go, false);
            }
        }

        // ---------- frame ----------
        internal static void Frame(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            if (pendingScene != null) SceneManager.DoLoad();
            RunStarts();
            // FixedUpdate runs exactly once in every frame, whatever dt is. Unity calls it on its
            // own fixed timestep, so it may run zero, one or several times per frame: a 0.02 s
            // step with 1/30 s frames gives one call in some frames and two in others.
            ForEachEnabled("FixedUpdate");
            ForEachEnabled("Update");
            RunInvokes();
            RunCoroutines();
            ForEachEnabled("LateUpdate");
            RunDestroys();
            Input.EndFrame();
            if (pendingScene != null) SceneManager.DoLoad();
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.isDestroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.isDestroyed) yield return mb;
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.onEnabled && !mb.started && !mb.isDestroyed) { mb.started = true; Call(mb, "Start"); }
        }

        static void ForEachEnabled(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.onEnabled && mb.started && !mb.isDestroyed && mb.go.activeInHierarchy) Call(mb, message);
        }

        // ---------- Invoke ----------
        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat)
        {
            invokes.Add(new Invocation { owner = mb, method = method, time = Time.time + delay, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method) { invokes.RemoveAll(i => i.owner == (object)mb && (method == null || i.method == method)); }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                while (invokes.Contains(inv) && inv.time <= Time.time)
                {
                    if (inv.owner.isDestroyed) { invokes.Remove(inv); break; }
                    if (inv.repeat > 0) inv.time += inv.repeat; else invokes.Remove(inv);
                    Call(inv.owner, inv.method);
                }
            }
        }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            Coroutine c = new Coroutine { owner = mb, methodName = name };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)mb && match(c)) { c.done = true; coroutines.Remove(c); }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.isDestroyed) { c.done = true; coroutines.Remove(c); continue; }
                if (c.frame == Time.frameCount || !Waited(c.waitFor)) continue;
                Step(c);
            }
        }

        static bool Waited(object y)
        {
            switch (y)
            {
                case null: return true;
                case WaitForSeconds w: return Time.time >= w.until;
                case Coroutine w: return w.done;
                case AsyncOperation w: return w.isDone;
                default: return true;
            }
        }

        static void Step(Coroutine c)
        {
            c.frame = Time.frameCount;
            c.waitFor = null;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); moved = false; c.stack.Clear(); }
                if (c.done) return;
                if (!moved)
                {
                    if (c.stack.Count > 0) c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (y is WaitForSeconds ws) ws.until = Time.time + ws.seconds;
                c.waitFor = y;
                if ((y is Coroutine || y is AsyncOperation) && Waited(y)) continue;
                return;
            }
        }

        // ---------- destroy ----------
        internal static void ScheduleDestroy(Object obj, float when)
        {
            toDestroy.Add(new KeyValuePair<Object, float>(obj, when));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> kv in toDestroy.ToArray())
                if (kv.Value <= Time.time)
                {
                    toDestroy.Remove(kv);
                    if (!kv.Key.isDestroyed) DestroyNow(kv.Key);
                }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is Component comp)
            {
                // Destroying a Transform destroys its whole GameObject here. Unity refuses to
                // destroy a Transform component, logs an error and leaves the object alone.
                if (comp is Transform) { DestroyNow(comp.go); return; }
                if (comp is MonoBehaviour mb)
                {
                    if (mb.onEnabled) Disable(mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                comp.isDestroyed = true;
                comp.go.components.Remove(comp);
                return;
            }
            GameObject go = obj as GameObject;
            if (go == null) { obj.isDestroyed = true; return; }
            if (go.activeInHierarchy) ActivationChanged(go, false);
            DestroyTree(go);
            if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
            go.transform.parentT = null;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.go);
            go.isDestroyed = true;
            foreach (Component c in go.components) c.isDestroyed = true;
            objects.Remove(go);
            invokes.RemoveAll(i => i.owner.go == go);
            coroutines.RemoveAll(c => c.owner.go == go);
        }

        // ---------- Instantiate ----------
        internal static Object Clone(Object original, Transform parent, bool place, Vector3 pos, Quaternion rot)
        {
            GameObject srcRoot = original as GameObject ?? ((Component)original).go;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject root = CloneTree(srcRoot, map);
            root.name = srcRoot.name + "(Clone)";
            foreach (KeyValuePair<object, object> kv in map)
                if (kv.Key is Component from && !(from is Transform)) CopyFields(from, (Component)kv.Value, map);
            Transform t = root.transform;
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            if (place) { t.position = pos; t.rotation = rot; }
            if (root.activeInHierarchy) ActivationChanged(root, true);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject dst = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            dst.activeSelfField = src.activeSelfField;
            map[src] = dst;
            Transform st = src.transform, dt = dst.transform;
            dt.localPos = st.localPos; dt.localRot = st.localRot; dt.localScl = st.localScl;
            RectTransform sr = (RectTransform)st, dr = (RectTransform)dt;
            dr.sizeDelta = sr.sizeDelta; dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot;
            dr.offsetMin = sr.offsetMin; dr.offsetMax = sr.offsetMax;
            map[st] = dt;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.isDestroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = dst;
                if (c is Behaviour b) ((Behaviour)copy).enabledField = b.enabledField;
                dst.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children)
            {
                GameObject cc = CloneTree(child.go, map);
                cc.transform.parentT = dt;
                dt.children.Add(cc.transform);
            }
            return dst;
        }

        /// <summary>Copies what Unity serializes: public or [SerializeField] fields of game scripts, all state
        /// of the stand-in's own components; references into the copied hierarchy point into the copy.</summary>
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            bool engineType = from.GetType().Namespace != null && from.GetType().Namespace.StartsWith("UnityEngine");
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            // The copy gets a new event of the same type with no listeners at all. Unity's
            // Instantiate keeps the persistent listeners stored in the serialized event, such as
            // those set in the Inspector, and drops only the ones added at runtime.
            if (v is Events.UnityEventBase ev) return Activator.CreateInstance(ev.GetType());
            if (v is Array a)
            {
                Array c = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), map), i);
                return c;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                IList c = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) c.Add(CopyValue(item, map));
                return c;
            }
            // Any other reference value is shared as it is, so a [Serializable] plain class
            // instance ends up as the same object in the original and the copy, whereas Unity
            // gives the clone its own deep copy. A public Dictionary field is shared too, while
            // Unity does not serialize it and leaves it as the clone's constructor set it.
            return v;
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int frame;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds, until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class CustomYieldInstruction : IEnumerator
    {
        public virtual bool keepWaiting { get { return false; } }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.unscaledTime + time; }
        public override bool keepWaiting { get { return Time.unscaledTime < until; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
