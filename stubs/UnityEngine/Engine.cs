// Stand-in for the Unity engine: the frame loop the host drives (Engine.Step), messages, coroutines, Invoke,
// Destroy, Instantiate, scenes (SceneTable) and simulated Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Simulates Unity's player loop for a host that calls Engine.Step once per frame. Each step
    /// advances simulated time by a fixed 1/30 s, then sends Start, FixedUpdate and Update, runs
    /// due Invoke calls, resumes coroutines, and sends LateUpdate and OnGUI. After that it resumes
    /// end-of-frame coroutines, runs due destroys and performs queued scene loads. Scenes are not
    /// asset files but build actions registered by name in SceneTable. A build action runs with
    /// Awake and OnEnable held back, so all of a scene's behaviours are added before any is woken.
    /// </summary>
    public static class SceneTable
    {
        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        public static void Register(string sceneName, Action build)
        {
            scenes.RemoveAll(s => s.Key == sceneName);
            scenes.Add(new KeyValuePair<string, Action>(sceneName, build));
        }
        internal static int IndexOf(string name) { return scenes.FindIndex(s => s.Key == name); }
    }

    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<SceneLoad> pendingLoads = new List<SceneLoad>();
        static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        static int deferDepth;

        internal class InvokeEntry { public MonoBehaviour owner; public string method; public float time, rate; }
        class SceneLoad { public string name; public bool additive; public AsyncOperation op; }

        /// <summary>Live root objects of the scene, in creation order.</summary>
        public static List<GameObject> Roots { get { return roots.Where(g => !g.destroyed).ToList(); } }
        /// <summary>A scene object that behaves as a placeholder: children looked up by name and components asked
        /// for with GetComponent appear on first use.</summary>
        public static GameObject CreatePlaceholder(string name) { return new GameObject(name) { placeholder = true }; }
        /// <summary>A device key pressed by the host: Input reports it down in the next frame only.</summary>
        public static void PressKey(KeyCode key) { Input.pressed = key; Input.pressedFrame = Time.frameCount + 1; }
        /// <summary>A finger on the screen, set by the host: Input reports it, in that phase at that point, in the next frame only.</summary>
        public static void SetTouch(TouchPhase phase, Vector2 position)
        {
            Vector2 delta = phase == TouchPhase.Began ? Vector2.zero : position - Input.touch.position;
            Input.touch = new Touch { phase = phase, position = position, deltaPosition = delta, deltaTime = Time.deltaTime, tapCount = 1 };
            Input.touchFrame = Time.frameCount + 1;
        }
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            return roots.ToArray().Where(r => !r.destroyed).SelectMany(r => r.SelfAndDescendants(true));
        }

        // ---- one frame ----
        public static void Step()
        {
            WWW.WaitForPending();
            Time.Advance(FrameTime);
            foreach (MonoBehaviour mb in Runnable()) if (!mb.started) { mb.started = true; Call(mb, "Start"); }
            // FixedUpdate runs exactly once per Step, before Update, whatever fixedDeltaTime
            // holds. Unity instead runs it zero or more times per frame so physics keeps pace with
            // fixedDeltaTime.
            foreach (MonoBehaviour mb in Runnable()) if (mb.started) Call(mb, "FixedUpdate");
            foreach (MonoBehaviour mb in Runnable()) if (mb.started) Call(mb, "Update");
            RunInvokes();
            ResumeCoroutines(false);
            foreach (MonoBehaviour mb in Runnable()) if (mb.started) Call(mb, "LateUpdate");
            // OnGUI is sent once per frame, with a Repaint event only. Unity sends it at least
            // twice a frame, for Layout and Repaint, and once more for each input event.
            Event.current = new Event { type = EventType.Repaint };
            foreach (MonoBehaviour mb in Runnable()) if (mb.started) Call(mb, "OnGUI");
            Event.current = null;
            ResumeCoroutines(true);
            foreach (var d in destroyQueue.ToArray())
                if (d.Value <= Time.time + 1e-4f) { destroyQueue.Remove(d); DestroyNow(d.Key); }
            foreach (SceneLoad l in pendingLoads.ToArray()) { pendingLoads.Remove(l); DoLoad(l.name, l.additive); l.op.done = true; }
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        static List<MonoBehaviour> Runnable()
        {
            return behaviours.Where(b => !b.destroyed && b.awoken && b.enabledFlag && b.go.activeInHierarchy).ToList();
        }

        // ---- scenes ----
        public static void LoadScene(string name) { DoLoad(name, false); }
        internal static AsyncOperation RequestLoad(string name, bool additive)
        {
            var l = new SceneLoad { name = name, additive = additive, op = new AsyncOperation() };
            pendingLoads.Add(l);
            return l.op;
        }
        internal static bool Loading { get { return pendingLoads.Count > 0; } }
        static void DoLoad(string name, bool additive)
        {
            if (!additive)
            {
                foreach (GameObject r in roots.ToArray()) if (!r.dontDestroyOnLoad) DestroyNow(r);
                Application.loadedLevelName = name;
                Application.loadedLevel = SceneTable.IndexOf(name);
                Time.levelStart = Time.time;
            }
            Action build = SceneTable.scenes.FirstOrDefault(s => s.Key == name).Value;
            if (build == null) Debug.LogWarning("Scene '" + name + "' is not in the scene table: loaded empty.");
            deferDepth++;
            try { build?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { EndDefer(); }
            if (!additive) foreach (MonoBehaviour mb in Runnable()) Send(mb, "OnLevelWasLoaded", Application.loadedLevel);
        }

        // ---- life cycle ----
        internal static void ComponentAdded(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || !c.go.InScene) return;
            behaviours.Add(mb);
            if (deferDepth > 0) deferred.Add(mb);
            else Wake(mb);
        }
        static void EndDefer()
        {
            if (--deferDepth > 0) return;
            while (deferred.Count > 0)
            {
                var list = deferred.ToList();
                deferred.Clear();
                foreach (MonoBehaviour mb in list) Wake(mb);
            }
        }
        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.go.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (!mb.destroyed && mb.enabledFlag && !mb.enableSent && mb.go.activeInHierarchy) { mb.enableSent = true; Call(mb, "OnEnable"); }
        }
        static void Sleep(MonoBehaviour mb)
        {
            if (mb.enableSent) { mb.enableSent = false; Call(mb, "OnDisable"); }
        }
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (!go.InScene) return;
            foreach (Component c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed || deferred.Contains(mb)) continue;
                if (nowActive) Wake(mb);
                else { Sleep(mb); StopCoroutines(mb, x => true); }
            }
            foreach (Transform t in go.transform.children.ToArray())
                if (t.go.activeSelfFlag) ActiveChanged(t.go, nowActive);
        }
        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || mb.go == null || !mb.go.InScene || !mb.go.activeInHierarchy || !mb.awoken) return;
            if (mb.enabledFlag) Wake(mb); else Sleep(mb);
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float time) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, time)); }
        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                DestroyTree(go);
                Transform t = go.transform;
                if (t.parentT != null) t.parentT.children.Remove(t); else roots.Remove(go);
            }
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) { Sleep(mb); if (mb.awoken) Call(mb, "OnDestroy"); StopCoroutines(mb, x => true); }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }
        static void DestroyTree(GameObject go)
        {
            var comps = go.components.ToArray();
            foreach (Component c in comps) if (c is MonoBehaviour mb) Sleep(mb);
            foreach (Component c in comps)
                if (c is MonoBehaviour mb) { if (mb.awoken) Call(mb, "OnDestroy"); StopCoroutines(mb, x => true); }
            foreach (Component c in comps) c.destroyed = true;
            go.destroyed = true;
            foreach (Transform t in go.transform.children.ToArray()) DestroyTree(t.go);
        }

        // ---- messages ----
        static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
        static MethodInfo[] Candidates(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + ":" + name;
            if (methodCache.TryGetValue(key, out var found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) list.Add(m);
            return methodCache[key] = list.ToArray();
        }
        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            MethodInfo[] c = Candidates(type, name);
            if (value != null)
                foreach (MethodInfo m in c)
                    if (m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) return m;
            foreach (MethodInfo m in c) if (m.GetParameters().Length == 0) return m;
            return c.FirstOrDefault();
        }
        // Calls a message on one behaviour; an exception is logged and the loop goes on, as in Unity.
        static bool Send(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMessage(mb.GetType(), name, value);
            if (m == null) return false;
            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                Type pt = m.GetParameters()[0].ParameterType;
                args = new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try
            {
                object r = m.Invoke(mb, args);
                if (r is IEnumerator e) StartCoroutine(mb, e, name);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, mb); }
            catch (Exception e) { Debug.LogException(e, mb); }
            return true;
        }
        // Frame messages (Awake, Start, Update ...) take no argument.
        static void Call(MonoBehaviour mb, string name)
        {
            if (Candidates(mb.GetType(), name).Any(m => m.GetParameters().Length == 0)) Send(mb, name, null);
        }
        internal static bool Send(GameObject go, string name, object value)
        {
            if (go == null || !go.activeInHierarchy || !go.InScene) return false;
            bool any = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) any |= Send(mb, name, value);
            return any;
        }

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            if (typeCache.TryGetValue(name, out var t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                t = types.FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Object).IsAssignableFrom(x));
                if (t != null) break;
            }
            return typeCache[name] = t;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            if (routine == null) { c.done = true; return c; }
            if (owner.go == null || !owner.go.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines) if (c.owner == owner && which(c)) c.done = true;
        }
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, c.owner); c.done = true; return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                c.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
                return;
            }
        }
        static bool Ready(Coroutine c)
        {
            object w = c.wait;
            if (w is WaitForEndOfFrame) return false;
            if (Time.frameCount <= c.yieldFrame) return false;
            if (w is WaitForSeconds) return Time.time >= c.waitUntil - 1e-4f;
            if (w is Coroutine other) return other.done;
            if (w is WWW www) return www.isDone;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }
        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!Object.Alive(c.owner) || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                if (endOfFrame ? c.wait is WaitForEndOfFrame : Ready(c)) Advance(c);
            }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, rate = rate });
        }
        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (!Object.Alive(i.owner)) { invokes.Remove(i); continue; }
                if (i.time > Time.time + 1e-4f || !invokes.Contains(i)) continue;
                if (i.rate > 0f) i.time += i.rate; else invokes.Remove(i);
                Send(i.owner, i.method, null);
            }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, bool place, Vector3 pos, Quaternion rot)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy = CloneAsset(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject dst = CopyTree(src, null, map, pairs);
            dst.name = src.name + "(Clone)";
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            if (parent != null) dst.transform.SetParent(parent, false);
            if (place) { dst.transform.position = pos; dst.transform.rotation = rot; }
            deferDepth++;
            try { foreach (var p in pairs) ComponentAdded(p.Value); }
            finally { EndDefer(); }
            return (Object)map[original];
        }
        static Object CloneAsset(Object o)
        {
            if (o is Material m) return new Material(m);
            return (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
        }
        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.name, parent != null) { asset = false };
            dst.layer = src.layer;
            dst.tag = src.tag;
            dst.activeSelfFlag = src.activeSelfFlag;
            dst.placeholder = src.placeholder;
            dst.lookedUp = src.lookedUp;
            Transform st = src.transform, dt = dst.transform;
            dt.lp = st.lp; dt.lr = st.lr; dt.ls = st.ls;
            if (parent != null) { dt.parentT = parent; parent.children.Add(dt); }
            map[src] = dst;
            map[st] = dt;
            foreach (Component c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = dst;
                dst.components.Add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in st.children.ToArray()) CopyTree(child.go, dt, map, pairs);
            return dst;
        }
        // Copies fields as Unity clones serialized fields: references into the copied tree point at the copies,
        // lists and arrays are new (with their items mapped), delegates and [NonSerialized] fields are not copied.
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            // Every instance field is copied, including private fields without SerializeField. A
            // field whose type Unity does not serialize, such as a Dictionary, ends up sharing the
            // source's object. Unity's Instantiate leaves such fields at their initial values in
            // the clone.
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            if (src is Behaviour b) ((Behaviour)dst).enabledFlag = b.enabledFlag;
        }
        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object && map.TryGetValue(v, out object n)) return n;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            Type vt = v.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(vt);
                foreach (object item in (IList)v) copy.Add(Remap(item, map));
                return copy;
            }
            // An instance of a [Serializable] class of the game is copied with its serialized fields.
            if (vt.IsClass && vt.IsSerializable && !(v is Object) && !(v is Delegate) && vt.Assembly.GetName().Name == "Game")
            {
                object copy = Activator.CreateInstance(vt, true);
                foreach (FieldInfo f in vt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if ((f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && !f.IsNotSerialized) f.SetValue(copy, Remap(f.GetValue(v), map));
                return copy;
            }
            return v;
        }
    }

    public static class Time
    {
        static double t, ut;
        public static float time { get { return (float)t; } }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get { return (float)ut; } }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// This is the simulated unscaled time, not wall-clock time as in Unity, so it moves only
        /// when Step runs.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)ut; } }
        /// <summary>
        /// No smoothing is done here: this equals deltaTime, whereas Unity returns a smoothed
        /// average of recent frame times.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float timeSinceLevelLoad { get { return time - levelStart; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// This equals time here, while in Unity it advances in whole fixedDeltaTime steps.
        /// </summary>
        public static float fixedTime { get { return time; } }
        /// <summary>
        /// The value is stored but Advance never clamps deltaTime to it, unlike Unity, which caps a
        /// long frame's deltaTime at this value.
        /// </summary>
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        internal static float levelStart;
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            ut += dt;
            deltaTime = dt * timeScale;
            t += (double)dt * timeScale;
        }
    }
}
